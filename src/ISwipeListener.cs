/// <summary>
/// Receives one swipe gesture as first, continuing and final SwipeData updates.
/// </summary>
public interface ISwipeListener {

	void FirstSwipe(SwipeData swipe);
	void Swipe(SwipeData swipe);
	void LastSwipe(SwipeData swipe);

}
