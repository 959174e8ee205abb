/*
 * Each Fire1 press breaks one more floor of the scene, from the first to the fifth, and further
 * presses do nothing. Breaking a floor does two things. Its twelve plates are switched from
 * kinematic with a MeshCollider to physics-driven with a BoxCollider. Each pole swaps its "model"
 * child for its "fracture" child. Every object is located by a path string through
 * GameObject.Find, so the hierarchy names must match these strings exactly. The only state is
 * count, which Update reads to choose the floor and then advances.
 */
using UnityEngine;

public class BeehiveTest : MonoBehaviour
{
		/// <summary>
		/// Index of the next floor to break: 0 selects Break1f and 4 selects Break5f. It is raised
		/// on every Fire1 press, so from 5 upward the switch in Update hits its default case and
		/// nothing else breaks.
		/// </summary>
		int count;
		void Start ()
		{

		}
	
		/// <summary>
		/// Breaks the first floor: the twelve plates under plate1f, then 24 poles under pole1f.
		/// Each name is handled independently, so a missing object only prints a message and the
		/// rest still break. The physics simulation steps after Update returns, so doing plates
		/// before poles does not change what happens on screen.
		/// </summary>
		void Break1f ()
		{
				//model -> fracture
		
				PlateRidigbodyState ("plate1f/beehive_plate1", true);
				PlateRidigbodyState ("plate1f/beehive_plate2", true);
				PlateRidigbodyState ("plate1f/beehive_plate3", true);
				PlateRidigbodyState ("plate1f/beehive_plate4", true);
				PlateRidigbodyState ("plate1f/beehive_plate5", true);
				PlateRidigbodyState ("plate1f/beehive_plate6", true);
				PlateRidigbodyState ("plate1f/beehive_plate7", true);
				PlateRidigbodyState ("plate1f/beehive_plate8", true);
				PlateRidigbodyState ("plate1f/beehive_plate9", true);
				PlateRidigbodyState ("plate1f/beehive_plate10", true);
				PlateRidigbodyState ("plate1f/beehive_plate11", true);
				PlateRidigbodyState ("plate1f/beehive_plate12", true);
		
				// The suffixes need not be in order; "(30)" before "(29)" gives the same result
				// because each call touches only its own pole.
				PoleBreak ("pole1f/beehive_pole_small_low (23)");
				PoleBreak ("pole1f/beehive_pole_small_low (24)");
				PoleBreak ("pole1f/beehive_pole_small_low (25)");
				PoleBreak ("pole1f/beehive_pole_small_low (26)");
				PoleBreak ("pole1f/beehive_pole_small_low (27)");
				PoleBreak ("pole1f/beehive_pole_small_low (28)");
				PoleBreak ("pole1f/beehive_pole_small_low (30)");
				PoleBreak ("pole1f/beehive_pole_small_low (29)");
				PoleBreak ("pole1f/beehive_pole_small3_low (32)");
				PoleBreak ("pole1f/beehive_pole_small3_low (33)");
				PoleBreak ("pole1f/beehive_pole_small3_low (34)");
				PoleBreak ("pole1f/beehive_pole_small3_low (35)");
				PoleBreak ("pole1f/beehive_pole_small3_low (36)");
				PoleBreak ("pole1f/beehive_pole_small3_low (37)");
				PoleBreak ("pole1f/beehive_pole_small3_low (38)");
				PoleBreak ("pole1f/beehive_pole_small3_low (39)");
				PoleBreak ("pole1f/beehive_pole_small3_low (40)");
				PoleBreak ("pole1f/beehive_pole_small3_low (41)");
				PoleBreak ("pole1f/beehive_pole_small3_low (42)");
				PoleBreak ("pole1f/beehive_pole_small3_low (43)");
				PoleBreak ("pole1f/beehive_pole_small3_low (44)");
				PoleBreak ("pole1f/beehive_pole_small3_low (45)");
				PoleBreak ("pole1f/beehive_pole_small3_low (46)");
				PoleBreak ("pole1f/beehive_pole_small3_low (47)");
		}

	/// <summary>
	/// Same pattern for the second floor, with 23 poles. Names such as "beehive_pole_small_low
	/// (20)" and "beehive_pole_small3_low (20)" share a suffix but are different objects, because
	/// the prefix differs.
	/// </summary>
	void Break2f ()
		{
				//model -> fracture

				PlateRidigbodyState ("plate2f/beehive_plate1", true);
				PlateRidigbodyState ("plate2f/beehive_plate2", true);
				PlateRidigbodyState ("plate2f/beehive_plate3", true);
				PlateRidigbodyState ("plate2f/beehive_plate4", true);
				PlateRidigbodyState ("plate2f/beehive_plate5", true);
				PlateRidigbodyState ("plate2f/beehive_plate6", true);
				PlateRidigbodyState ("plate2f/beehive_plate7", true);
				PlateRidigbodyState ("plate2f/beehive_plate8", true);
				PlateRidigbodyState ("plate2f/beehive_plate9", true);
				PlateRidigbodyState ("plate2f/beehive_plate10", true);
				PlateRidigbodyState ("plate2f/beehive_plate11", true);
				PlateRidigbodyState ("plate2f/beehive_plate12", true);
		
				PoleBreak ("pole2f/beehive_pole_small_low (15)");
				PoleBreak ("pole2f/beehive_pole_small_low (16)");
				PoleBreak ("pole2f/beehive_pole_small_low (17)");
				PoleBreak ("pole2f/beehive_pole_small_low (18)");
				PoleBreak ("pole2f/beehive_pole_small_low (19)");
				PoleBreak ("pole2f/beehive_pole_small_low (20)");
				PoleBreak ("pole2f/beehive_pole_small_low (21)");
				PoleBreak ("pole2f/beehive_pole_small_low (22)");
				PoleBreak ("pole2f/beehive_pole_small3_low (20)");
				PoleBreak ("pole2f/beehive_pole_small3_low (21)");
				PoleBreak ("pole2f/beehive_pole_small3_low (22)");
				PoleBreak ("pole2f/beehive_pole_small3_low (23)");
				PoleBreak ("pole2f/beehive_pole_small3_low (24)");
				PoleBreak ("pole2f/beehive_pole_small3_low (25)");
				PoleBreak ("pole2f/beehive_pole_small3_low (26)");
				PoleBreak ("pole2f/beehive_pole_small3_low (27)");
				PoleBreak ("pole2f/beehive_pole_small3_low (28)");
				PoleBreak ("pole2f/beehive_pole_small3_low (29)");
				PoleBreak ("pole2f/beehive_pole_small3_low (30)");
				PoleBreak ("pole2f/beehive_pole_small3_low (31)");
				PoleBreak ("pole2f/beehive_pole_small3_low (72)");
				PoleBreak ("pole2f/beehive_pole_small3_low (73)");
				PoleBreak ("pole2f/beehive_pole_small3_low (75)");

		}

	/// <summary>
	/// Third floor: twelve plates and 24 poles, mixing the small, small2 and small3 pole kinds
	/// under pole3f.
	/// </summary>
	void Break3f ()
		{
				//model -> fracture

				PlateRidigbodyState ("plate3f/beehive_plate1", true);
				PlateRidigbodyState ("plate3f/beehive_plate2", true);
				PlateRidigbodyState ("plate3f/beehive_plate3", true);
				PlateRidigbodyState ("plate3f/beehive_plate4", true);
				PlateRidigbodyState ("plate3f/beehive_plate5", true);
				PlateRidigbodyState ("plate3f/beehive_plate6", true);
				PlateRidigbodyState ("plate3f/beehive_plate7", true);
				PlateRidigbodyState ("plate3f/beehive_plate8", true);
				PlateRidigbodyState ("plate3f/beehive_plate9", true);
				PlateRidigbodyState ("plate3f/beehive_plate10", true);
				PlateRidigbodyState ("plate3f/beehive_plate11", true);
				PlateRidigbodyState ("plate3f/beehive_plate12", true);
		
				PoleBreak ("pole3f/beehive_pole_small_low (8)");
				PoleBreak ("pole3f/beehive_pole_small_low (9)");
				PoleBreak ("pole3f/beehive_pole_small_low (10)");
				PoleBreak ("pole3f/beehive_pole_small_low (11)");
				PoleBreak ("pole3f/beehive_pole_small_low (12)");
				PoleBreak ("pole3f/beehive_pole_small3_low (9)");
				PoleBreak ("pole3f/beehive_pole_small3_low (10)");
				PoleBreak ("pole3f/beehive_pole_small3_low (11)");
				PoleBreak ("pole3f/beehive_pole_small3_low (12)");
				PoleBreak ("pole3f/beehive_pole_small3_low (13)");
				PoleBreak ("pole3f/beehive_pole_small3_low (14)");
				PoleBreak ("pole3f/beehive_pole_small3_low (15)");
				PoleBreak ("pole3f/beehive_pole_small3_low (16)");
				PoleBreak ("pole3f/beehive_pole_small3_low (17)");
				PoleBreak ("pole3f/beehive_pole_small3_low (18)");
				PoleBreak ("pole3f/beehive_pole_small3_low (19)");
				PoleBreak ("pole3f/beehive_pole_small_low (32)");
				PoleBreak ("pole3f/beehive_pole_small2_low (11)");
				PoleBreak ("pole3f/beehive_pole_small2_low (12)");
				PoleBreak ("pole3f/beehive_pole_small2_low (13)");
				PoleBreak ("pole3f/beehive_pole_small2_low (14)");
				PoleBreak ("pole3f/beehive_pole_small2_low (15)");
				PoleBreak ("pole3f/beehive_pole_small2_low (16)");
				PoleBreak ("pole3f/beehive_pole_small3_low (74)");


		}

	/// <summary>
	/// Fourth floor, with 32 poles. Entries with no "(n)" suffix, such as
	/// "beehive_pole_small3_low", name the unnumbered object that sits next to the numbered ones.
	/// </summary>
	void Break4f ()
		{
				//model -> fracture

				PlateRidigbodyState ("plate4f/beehive_plate1", true);
				PlateRidigbodyState ("plate4f/beehive_plate2", true);
				PlateRidigbodyState ("plate4f/beehive_plate3", true);
				PlateRidigbodyState ("plate4f/beehive_plate4", true);
				PlateRidigbodyState ("plate4f/beehive_plate5", true);
				PlateRidigbodyState ("plate4f/beehive_plate6", true);
				PlateRidigbodyState ("plate4f/beehive_plate7", true);
				PlateRidigbodyState ("plate4f/beehive_plate8", true);
				PlateRidigbodyState ("plate4f/beehive_plate9", true);
				PlateRidigbodyState ("plate4f/beehive_plate10", true);
				PlateRidigbodyState ("plate4f/beehive_plate11", true);
				PlateRidigbodyState ("plate4f/beehive_plate12", true);
		
				PoleBreak ("pole4f/beehive_pole_small2_low (5)");
				PoleBreak ("pole4f/beehive_pole_small2_low (6)");
				PoleBreak ("pole4f/beehive_pole_small2_low (7)");
				PoleBreak ("pole4f/beehive_pole_small2_low (9)");
				PoleBreak ("pole4f/beehive_pole_small2_low (10)");
				PoleBreak ("pole4f/beehive_pole_small_low (2)");
				PoleBreak ("pole4f/beehive_pole_small_low (3)");
				PoleBreak ("pole4f/beehive_pole_small_low (5)");
				PoleBreak ("pole4f/beehive_pole_small_low (6)");
				PoleBreak ("pole4f/beehive_pole_small_low (13)");
				PoleBreak ("pole4f/beehive_pole_small_low (14)");
				PoleBreak ("pole4f/beehive_pole_small_low (31)");
				PoleBreak ("pole4f/beehive_pole_small3_low");
				PoleBreak ("pole4f/beehive_pole_small3_low (1)");
				PoleBreak ("pole4f/beehive_pole_small3_low (2)");
				PoleBreak ("pole4f/beehive_pole_small3_low (3)");
				PoleBreak ("pole4f/beehive_pole_small3_low (4)");
				PoleBreak ("pole4f/beehive_pole_small3_low (5)");
				PoleBreak ("pole4f/beehive_pole_small3_low (6)");
				PoleBreak ("pole4f/beehive_pole_small3_low (7)");
				PoleBreak ("pole4f/beehive_pole_small3_low (8)");
				PoleBreak ("pole4f/beehive_pole_small3_low (69)");
				PoleBreak ("pole4f/beehive_pole_small3_low (70)");
				PoleBreak ("pole4f/beehive_pole_small3_low (71)");
				PoleBreak ("pole4f/beehive_pole_small3_low (76)");
				PoleBreak ("pole4f/beehive_pole_small_low (1)");
				PoleBreak ("pole4f/beehive_pole_small_low (4)");
				PoleBreak ("pole4f/beehive_pole_small_low");
				PoleBreak ("pole4f/beehive_pole_small2_low (17)");
				PoleBreak ("pole4f/beehive_pole_small2_low (18)");
				PoleBreak ("pole4f/beehive_pole_small2_low (20)");
				PoleBreak ("pole4f/beehive_pole_small_low (7)");

		}

	/// <summary>
	/// Fifth and last floor, reached on the fifth press, with 39 poles including the four
	/// "beehive_pole_big" objects. After this call count becomes 5, and no method breaks anything
	/// further.
	/// </summary>
	void Break5f ()
		{
				//model -> fracture

				PlateRidigbodyState ("plate5f/beehive_plate1", true);
				PlateRidigbodyState ("plate5f/beehive_plate2", true);
				PlateRidigbodyState ("plate5f/beehive_plate3", true);
				PlateRidigbodyState ("plate5f/beehive_plate4", true);
				PlateRidigbodyState ("plate5f/beehive_plate5", true);
				PlateRidigbodyState ("plate5f/beehive_plate6", true);
				PlateRidigbodyState ("plate5f/beehive_plate7", true);
				PlateRidigbodyState ("plate5f/beehive_plate8", true);
				PlateRidigbodyState ("plate5f/beehive_plate9", true);
				PlateRidigbodyState ("plate5f/beehive_plate10", true);
				PlateRidigbodyState ("plate5f/beehive_plate11", true);
				PlateRidigbodyState ("plate5f/beehive_plate12", true);
		
				PoleBreak ("pole5f/beehive_pole_small3_low (6)");
				PoleBreak ("pole5f/beehive_pole_small3_low (4)");
				PoleBreak ("pole5f/beehive_pole_small3_low (5)");
				PoleBreak ("pole5f/beehive_pole_small3_low (8)");
				PoleBreak ("pole5f/beehive_pole_small3_low (49)");
				PoleBreak ("pole5f/beehive_pole_small3_low (50)");
				PoleBreak ("pole5f/beehive_pole_small3_low (51)");
				PoleBreak ("pole5f/beehive_pole_small3_low (52)");
				PoleBreak ("pole5f/beehive_pole_small3_low (53)");
				PoleBreak ("pole5f/beehive_pole_small3_low (54)");
				PoleBreak ("pole5f/beehive_pole_small3_low (55)");
				PoleBreak ("pole5f/beehive_pole_small3_low (56)");
				PoleBreak ("pole5f/beehive_pole_small3_low (57)");
				PoleBreak ("pole5f/beehive_pole_small3_low (58)");
				PoleBreak ("pole5f/beehive_pole_small3_low (59)");
				PoleBreak ("pole5f/beehive_pole_small3_low (60)");
				PoleBreak ("pole5f/beehive_pole_small3_low (61)");
				PoleBreak ("pole5f/beehive_pole_small3_low (62)");
				PoleBreak ("pole5f/beehive_pole_small3_low (63)");
				PoleBreak ("pole5f/beehive_pole_small3_low (64)");
				PoleBreak ("pole5f/beehive_pole_small3_low (65)");
				PoleBreak ("pole5f/beehive_pole_small3_low (66)");
				PoleBreak ("pole5f/beehive_pole_small3_low (67)");
				PoleBreak ("pole5f/beehive_pole_small3_low (68)");
				PoleBreak ("pole5f/beehive_pole_big");
				PoleBreak ("pole5f/beehive_pole_big (1)");
				PoleBreak ("pole5f/beehive_pole_big (2)");
				PoleBreak ("pole5f/beehive_pole_big (3)");
				PoleBreak ("pole5f/beehive_pole_small2_low");
				PoleBreak ("pole5f/beehive_pole_small2_low (1)");
				PoleBreak ("pole5f/beehive_pole_small2_low (2)");
				PoleBreak ("pole5f/beehive_pole_small2_low (3)");
				PoleBreak ("pole5f/beehive_pole_small2_low (4)");
				PoleBreak ("pole5f/beehive_pole_small_low");
				PoleBreak ("pole5f/beehive_pole_small_low (1)");
				PoleBreak ("pole5f/beehive_pole_small_low (2)");
				PoleBreak ("pole5f/beehive_pole_small_low (3)");
				PoleBreak ("pole5f/beehive_pole_small2_low (8)");
				PoleBreak ("pole5f/beehive_pole_small2_low (19)");
		}

	/// <summary>
	/// Swaps a pole's intact look for its broken one. It looks up the pole's "model" and "fracture"
	/// children by appending the child name to poleName, hides model, and shows fracture. For
	/// example, "pole1f/beehive_pole_small_low (23)" resolves "pole1f/beehive_pole_small_low
	/// (23)/model" and ".../fracture".
	/// </summary>
	void PoleBreak (string poleName)
		{
				//model -> fracture
		
				GameObject model = GameObject.Find (poleName + "/model");
				GameObject fracture = GameObject.Find (poleName + "/fracture");
		
				// Both children must be found before either is touched, so a pole is never left
				// with both parts hidden or both shown. The message prints both lookups side by
				// side, and an empty slot shows which one came back null.
				if (!model || !fracture) {
						print ("error:" + poleName + ":" + model + ":" + fracture);
						return;
				}
		
				// Model is hidden before fracture is shown. Both happen in the same frame, so the
				// two never render together.
				model.SetActive (false);
				fracture.SetActive (true);
		}

		//state: true -> rigidbody breaed
		void PlateRidigbodyState (string floorPlateName, bool state)
		{
				// Sets a single plate's physics mode. With state true, the Rigidbody stops being
				// kinematic and the BoxCollider takes over from the MeshCollider. With state
				// false, it goes back to kinematic with the MeshCollider. A plate not found prints
				// "no" plus its name and is skipped.
				GameObject floor = GameObject.Find (floorPlateName);
		
				if (!floor) {
						print ("no " + floorPlateName);
						return;
				}
		
				//非表示対象は無視
				if (!floor.activeInHierarchy) {
						return;
				}
		
				//rigidbody
				Rigidbody rigidbody = floor.GetComponent<Rigidbody> ();
				// The Rigidbody, MeshCollider and BoxCollider must all be present. If any one is
				// missing, the method returns silently and leaves the plate in its current state,
				// without printing anything.
				if (!rigidbody) {
						return;
				}
		
				MeshCollider bigs = floor.GetComponent<MeshCollider> ();
				if (!bigs) {
						return;
				}
		
				BoxCollider small = floor.GetComponent<BoxCollider> ();
				if (!small) {
						return;
				}
		
				//atari hantei
				if (state) {
						// The plate is now simulated and can fall. Only the BoxCollider handles
						// its collisions, because the MeshCollider is switched off in the same
						// step.
						rigidbody.isKinematic = false;
						bigs.enabled = false;
						small.enabled = true;
				} else {
						// Every call in this class passes true, so this branch only restores the
						// kinematic, mesh-collider setup if a future caller passes false.
						rigidbody.isKinematic = true; 
						bigs.enabled = true;
						small.enabled = false;
				}
		}

		/// <summary>
		/// Polls the input once per frame. GetButtonDown is true only on the frame the button goes
		/// down, so holding Fire1 breaks a single floor.
		/// </summary>
		void Update ()
		{
				if (Input.GetButtonDown ("Fire1")) {
			
						// Trace: the first press sees count 0 and runs Break1f. The fifth press
						// sees 4 and runs Break5f. The sixth press sees 5, falls to default and
						// breaks nothing.
						switch (count) {
						case 0:
								Break1f ();
								break;
						case 1:
								Break2f ();
								break;
						case 2:
								Break3f ();
								break;
						case 3:
								Break4f ();
								break;
						case 4:
								Break5f ();
								break;
						default:
								break;
						}
			
						// The increment runs even in the default case, so count keeps rising past
						// 5, but it stays in the no-op range.
						count++;
				}
		}
}
