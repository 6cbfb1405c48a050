/*
 * Scrolls the level downward. BgBlock pieces are stacked upward, moved by speed each frame,
 * dropped once below the screen and replaced by random prefabs, while the parallax layers wrap
 * around. zone0 is a scene block reused as the first piece and is never destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelBGController : MonoBehaviour {
	public Transform[] paralax;

	public GameObject zone0;
	private float topY = 6.7f;

	private List<BgBlock> blocksOnscreen = new List<BgBlock>();

	public GameObject[] lev1_blocksPrefabs;

	public float speed;
	private bool isStart = true;

	[HideInInspector]
	public bool isDone = false;

	void Start() {
		Init();
	}

	public void Init() {
		isStart = true;
		isDone = false;
		
		AddBlock();
		speed = 0f;
	}
	
	public void StartPlay() {
		isDone = false;
		isStart = false;
		speed = 0.5f;
	}
	
	public void UnPause() {
	}
	
	void Update() {
		if (isDone) {
			return;
		}

		BgBlock removeBlock = null;
		foreach (BgBlock block in blocksOnscreen) {
			// At a speed of 0.5, blocks fall 5 units per second.
			block.transform.position += Vector3.down*speed*10f*Time.deltaTime;

			if (block.transform.position.y + block.widthPoint.transform.localPosition.y < -topY) {
				removeBlock = block;
			}
		}
		
		// At most one block leaves per frame.
		if (removeBlock != null) {
			blocksOnscreen.Remove(removeBlock);
			
			if (removeBlock.gameObject != zone0.gameObject) {
				Destroy(removeBlock.gameObject);
			}
		}

		if (blocksOnscreen.Count > 0) {
			// Once the last block's top edge falls below 6.7, a new block is stacked at that edge.
			if (blocksOnscreen[blocksOnscreen.Count-1].widthPoint.position.y < topY) {
				AddBlock();
			}
		}

		foreach (Transform p in paralax) {
			// Each layer's name is parsed as its speed factor; a layer named 0.5 moves at 0.25
			// units/s when speed is 0.5.
			p.transform.position += Vector3.down*speed*Time.deltaTime*float.Parse(p.name, System.Globalization.CultureInfo.InvariantCulture);
			if (p.transform.position.y < -topY) {
				p.transform.position = new Vector3(p.transform.position.x, topY, p.transform.position.z);
			}
		}
	}

	public void Revive() {
		foreach (BgBlock block in blocksOnscreen) {
			if (block.gameObject != zone0.gameObject) {
				Destroy(block.gameObject);
			}
		}	

		blocksOnscreen.Clear();

		blocksOnscreen.Add(zone0.GetComponent<BgBlock>());

		AddBlock();
		// The block just added after zone0 is placed at y = 7, above zone0.
		blocksOnscreen[1].transform.position = Vector3.up*7f;
	}

	public void MoveAllUp() {
		isDone = true;

		foreach (BgBlock block in blocksOnscreen) {
			if (block.gameObject != zone0.gameObject) {
				iTween.MoveBy(block.gameObject, Vector3.up*20f, 1f);
			}
		}
	}

	public void Reset() {
		isDone = true;

		foreach (BgBlock block in blocksOnscreen) {
			if (block.gameObject != zone0.gameObject) {
				Destroy(block.gameObject);
			}
		}

		blocksOnscreen.Clear();

	}

	void Continue() {
		isDone = false;
	}

	void AddBlock() {
		float curY;
		if (blocksOnscreen.Count > 0) {
			curY = blocksOnscreen[blocksOnscreen.Count-1].widthPoint.position.y;
		} else {
			curY = transform.position.y;
		}
		
		// While isStart is set, which happens in Init, the piece added is zone0 rather than a
		// prefab.
		GameObject block = isStart ? zone0 : Instantiate(lev1_blocksPrefabs[Random.Range(0, lev1_blocksPrefabs.Length)]) as GameObject;
		
		BgBlock blockScript = block.GetComponent<BgBlock>();
		blocksOnscreen.Add(blockScript);
		blockScript.transform.position = Vector3.up * curY;
		blockScript.transform.parent = transform;
	}
}
