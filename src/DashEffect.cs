/*
 * Draws a fading trail of mesh copies behind a moving character. Init gives each trail renderer
 * the parent renderer's materials and mesh and a falling alpha. Update then eases each copy toward
 * an offset opposite the current move speed. Init must run before Update, which reads
 * moveController.
 */
using UnityEngine;

public class DashEffect : MonoBehaviour {
	public MeshRenderer[] meshRenders;
	public MeshFilter[] meshFilters;
	MeshRenderer meshRender;
	MeshFilter meshFilter;
	CharacterMoveController moveController;
	public Vector2 CurrentSpeed;
	public float distanceFactor;
	float temp;
	void OnEnable()
	{
	}
	
	void Update () {
		CurrentSpeed = moveController.CurrentSpeed();
		for(int i=0;i<meshRenders.Length ; i++)
		{

			
			// Copy i aims at -speed * distanceFactor * i, so copy 0 stays on the character and
			// later copies trail further back; 20 * deltaTime sets how fast they catch up.
			Vector3 currentPos = Vector3.Lerp(meshRenders[i].transform.localPosition, new Vector3(-CurrentSpeed.x*distanceFactor*i,
				-CurrentSpeed.y*distanceFactor*i, 0), 20f*Time.deltaTime);
			
			meshRenders[i].transform.localPosition = currentPos+ new Vector3(0, 0, 0.1f)*(i+1);
			
		}
	}
	
	public void Init(Transform parent, float duration)
	{
		transform.parent = parent;
		this.transform.localEulerAngles = Vector3.zero;
		this.transform.localScale = this.transform.parent.localScale;
		this.transform.localPosition = Vector3.zero;
		moveController = parent.GetComponentInParent<CharacterMoveController>();
		meshRender = parent.GetComponent<MeshRenderer>();
		
		meshFilter = meshRender.GetComponent<MeshFilter>();
		
		meshFilters =  new MeshFilter[meshRenders.Length];

		for(int i=0;i<meshRenders.Length ; i++)
		{
			meshRenders[i].transform.localScale = transform.parent.localScale;
			meshRenders[i].transform.localPosition = new Vector3(0, 0, 0.1f)*(i+1);
			// 180/Length is integer division; with 4 copies the alphas are 0.8, 0.6, 0.4 and 0.2.
			temp = (180- 180/meshRenders.Length*i)/225.0f;
			meshRenders[i].materials = meshRender.materials;
			MaterialPropertyBlock matPropertyBlock = new MaterialPropertyBlock();
			matPropertyBlock.SetVector("_Color",new Color(1,1,1,temp));
			
			meshRenders[i].SetPropertyBlock (matPropertyBlock);
			
			meshFilters[i] = meshRenders[i].GetComponent<MeshFilter>();
			meshFilters[i].mesh = meshFilter.mesh;
		}
	}	
}
