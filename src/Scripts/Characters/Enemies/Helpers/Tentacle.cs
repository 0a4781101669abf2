/*
 * Builds a chain of physics segments hanging from a boss. BuildTentacle clears old children,
 * hinges the first segment to the boss's rigidbody and each later segment to the one before it,
 * making each one lighter the further out it is. Update then redraws the line between each pair of
 * segments every frame.
 */
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.Helpers
{
	public class Tentacle : MonoBehaviour
	{
		public BossEnemy Boss;
		public GameObject PartPrefab;
		public GameObject EndPartPrefab;
		public int Size;
		public float Distance;
		public GameObject[] Parts;

		public void BuildTentacle()
		{
			// Destroys children immediately, from last to first, so a rebuild starts from an empty
			// transform.
			for (int i = this.transform.childCount - 1; i >= 0; i--)
			{
				DestroyImmediate(this.transform.GetChild(i).gameObject, false);
			}

			this.Parts = new GameObject[this.Size];
			this.Parts[0] = Instantiate(this.PartPrefab, this.transform.position, this.transform.rotation);
			this.Parts[0].transform.parent = this.transform;
			var rootJoint = this.Parts[0].GetComponent<HingeJoint>();
			rootJoint.connectedBody = this.Boss.Rigidbody;
			rootJoint.enablePreprocessing = false;
			rootJoint.enableCollision = true;

			for (int i = 1; i < this.Size; i++)
			{
				var body = this.Parts[i - 1];
				if (i == this.Size - 1)
				{
					this.Parts[i] = Instantiate(this.EndPartPrefab, body.transform.position - body.transform.up * Distance, body.transform.rotation);
				}
				else
				{
					this.Parts[i] = Instantiate(this.PartPrefab, body.transform.position - body.transform.up * Distance, body.transform.rotation);
				}
				this.Parts[i].transform.parent = body.transform;
				var rigid = this.Parts[i].GetComponent<Rigidbody>();
				// Mass falls linearly along the chain: with Size 5, segment 1 weighs 0.8 and
				// segment 4 weighs 0.2, while segment 0 keeps its prefab mass.
				rigid.mass = 1 - (1 / (float)Size) * i;

				var joint = this.Parts[i].GetComponent<HingeJoint>();
				joint.enablePreprocessing = false;
				joint.enableCollision = true;
				joint.connectedBody = body.GetComponent<Rigidbody>();

				var lr = this.Parts[i].GetComponent<LineRenderer>();
				lr.SetPosition(0, this.Parts[i].transform.position + new Vector3(0, 0, 1));
				lr.SetPosition(1, body.transform.position + new Vector3(0, 0, 1));
			}
		}

		public void Update()
		{
			// Needs BuildTentacle to have filled Parts with Size entries.
			for (int i = 1; i < this.Size; i++)
			{
				var body = this.Parts[i - 1];
				var lr = this.Parts[i].GetComponent<LineRenderer>();
				lr.SetPosition(0, this.Parts[i].transform.position + new Vector3(0, 0, 1));
				lr.SetPosition(1, body.transform.position + new Vector3(0, 0, 1));
			}
		}
	}
}
