using UnityEngine;

/// <summary>
/// One block of the level. widthPoint is a child at the block's top edge, where the next block starts.
/// </summary>
public class BgBlock : MonoBehaviour {
	public Transform widthPoint;
}
