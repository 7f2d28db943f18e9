using UnityEngine;

/// <summary>
/// Empty component; adding it to an object has no effect.
/// </summary>
public class StupidTests : MonoBehaviour
{	
}

// EOF CLAAS
