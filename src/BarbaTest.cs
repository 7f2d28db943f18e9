/*
 * Enums for a swipe's start, ongoing and end phases and its four directions.
 */
using UnityEngine;

public enum ESwipeState {
	BEGIN,
	SWIPING,
	END
};

public enum ESwipeDirection{
	LEFT,
	RIGHT,
	UP,
	DOWN
};
