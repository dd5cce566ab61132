/*
 * Each frame, every newly pressed key from '!' to '`' spawns a letter projectile from the left or
 * right launch point, fires it along that side's camera, and tags it with its character. It then
 * asks the LockingScript for an in-range target holding that character. While Space or a modifier
 * key is held, H, J, K, L, Y and U also move and turn this object. Cameras and the lock area are
 * resolved in Start, before Update uses them.
 */
using UnityEngine;

public class LetterLauncher : MonoBehaviour {
		
		public GameObject letterObject;
		public GameObject lockingArea;
		public GameObject launchPositionLeft;
		public GameObject launchPositionRight;
		/// <summary>
		/// Found by name in Start, so scene objects with these names must exist.
		/// </summary>
		GameObject caml;
		GameObject camr;
		LockingScript lockArea;
		public float linerSpeed=10;
		public float rotationSpeed=90;
		public float letterInitialSpeed=50;
		public float letterInitialDistance=1.5f;
		/// <summary>
		/// Seconds before each spawned letter is destroyed, whether or not it hit anything.
		/// </summary>
		float letterLife=10;
	
		// Use this for initialization
		void Start () {			
			caml = GameObject.Find("CameraLeft");
			camr = GameObject.Find("CameraRight");
			lockArea = lockingArea.GetComponent<LockingScript>();
		}
		
		// Update is called once per frame
		void Update () {
			// Skips the character scan on frames with no new key press.
			if (Input.anyKeyDown) {
				// Covers characters 33 to 96, so letters are upper case only.
				for (char i='!'; i<='`'; i++) {
					if (Input.GetKeyDown(getKeyCodeOf(i))) {
						GameObject letter = Instantiate(letterObject) as GameObject;
						bool left = IsLeftSideCharacter(i);
						letter.transform.position = left?launchPositionLeft.transform.position :launchPositionRight.transform.position;
						// Offsets the spawn point by letterInitialDistance along the average of
						// both cameras' forward vectors, before the rotation is assigned.
						letter.transform.Translate((caml.transform.forward + camr.transform.forward) / 2 * letterInitialDistance);
						letter.transform.rotation = caml.transform.rotation;
						// VelocityChange adds the velocity at once, whatever the mass: the side
						// camera's forward times letterInitialSpeed, plus this object's own
						// rigidbody velocity.
						letter.rigidbody.AddForce(((left ? caml : camr).transform.forward) * letterInitialSpeed + rigidbody.velocity, ForceMode.VelocityChange);
						ShotBehaviour bh = letter.GetComponent<ShotBehaviour>();
						bh.SetLetter(i);
						
						// Null when no in-range target has this character, and the letter is then
						// left without a lock-on target.
						GameObject target = lockArea.FindTargetOfCharacter(i);
						if (null != target) {
							bh.SetLockOnTarget(target);
						}

						audio.Play();
						
						Destroy(letter, letterLife);
					}
				}
			}
			
			// The firing loop checks no modifiers, so a fresh H press while Shift is held both
			// fires an H letter and moves.
			if (anySpecialKeyIsBeingPressed()) {				
				float xDirection = 0;
				float zDirection = 0;
				float angle = 0;
				// Opposite keys cancel: holding H and L together gives xDirection 0.
				if (Input.GetKey(KeyCode.H)) {
					xDirection-=1;
				}
				if (Input.GetKey(KeyCode.L)) {
					xDirection+=1;
				}
				if (Input.GetKey(KeyCode.J)) {
					// J gives +z and K gives -z in this object's local space.
					zDirection+=1;
				}
				if (Input.GetKey(KeyCode.K)) {
					zDirection-=1;
				}
				if (Input.GetKey(KeyCode.Y)) {
					angle-=1;
				}
				if (Input.GetKey(KeyCode.U)) {
					angle+=1;
				}
									
				// Scaled by frame time: linerSpeed 10 at 60 fps moves about 0.17 units per frame.
				transform.Translate(xDirection * linerSpeed * Time.deltaTime, 0, zDirection * linerSpeed * Time.deltaTime);
				// Y and U turn in opposite directions at rotationSpeed degrees per second, 1.5
				// degrees per frame at 90 and 60 fps.
				transform.Rotate(transform.up, angle * rotationSpeed * Time.deltaTime);
				
			}
		}
		
		bool anySpecialKeyIsBeingPressed()
		{			
			return Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ||
				   Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftAlt) ||
				   Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftApple) || Input.GetKey(KeyCode.RightApple); 
		}
		
		bool IsLeftSideCharacter(char c)
		{
			// Only these digits and upper-case letters count as left; anything else, such as 'P'
			// or any punctuation, launches from the right.
			string LeftSideOfKeyboard = "123456QWERTASDFGZXCVB";
			return !(LeftSideOfKeyboard.IndexOf(c)==-1);
		}
	
		KeyCode getKeyCodeOf(char c)
		{
			// Maps a printable character to its KeyCode; any character without a case gives None.
			switch(c)
			{
			case ' ':
				return KeyCode.Space;
			case '!':
				return KeyCode.Exclaim;
			case '"':
				return KeyCode.DoubleQuote;
			case '#':
				return KeyCode.Hash;
			case '$':
				return KeyCode.Dollar;
			case '%':
				// '%' gives None, the same as the default branch.
				return KeyCode.None;
			case '&':
				return KeyCode.Ampersand;
			case '\'':
				return KeyCode.Quote;
			case '(':
				return KeyCode.LeftParen;
			case ')':
				return KeyCode.RightParen;
			case '*':
				return KeyCode.Asterisk;
			case '+':
				return KeyCode.Plus;
			case ',':
				return KeyCode.Comma;
			case '-':
				return KeyCode.Minus;
			case '.':
				return KeyCode.Period;
			case '/':
				return KeyCode.Slash;
			case '0':
				return KeyCode.Alpha0;
			case '1':
				return KeyCode.Alpha1;
			case '2':
				return KeyCode.Alpha2;
			case '3':
				return KeyCode.Alpha3;
			case '4':
				return KeyCode.Alpha4;
			case '5':
				return KeyCode.Alpha5;
			case '6':
				return KeyCode.Alpha6;
			case '7':
				return KeyCode.Alpha7;
			case '8':
				return KeyCode.Alpha8;
			case '9':
				return KeyCode.Alpha9;
			case ':':
				return KeyCode.Colon;
			case ';':
				return KeyCode.Semicolon;
			case '<':
				return KeyCode.Less;
			case '=':
				return KeyCode.Equals;
			case '>':
				return KeyCode.Greater;
			case '?':
				return KeyCode.Question;
			case '@':
				return KeyCode.At;
			case 'A':
				return KeyCode.A;
			case 'B':
				return KeyCode.B;
			case 'C':
				return KeyCode.C;
			case 'D':
				return KeyCode.D;
			case 'E':
				return KeyCode.E;
			case 'F':
				return KeyCode.F;
			case 'G':
				return KeyCode.G;
			case 'H':
				return KeyCode.H;
			case 'I':
				return KeyCode.I;
			case 'J':
				return KeyCode.J;
			case 'K':
				return KeyCode.K;
			case 'L':
				return KeyCode.L;
			case 'M':
				return KeyCode.M;
			case 'N':
				return KeyCode.N;
			case 'O':
				return KeyCode.O;
			case 'P':
				return KeyCode.P;
			case 'Q':
				return KeyCode.Q;
			case 'R':
				return KeyCode.R;
			case 'S':
				return KeyCode.S;
			case 'T':
				return KeyCode.T;
			case 'U':
				return KeyCode.U;
			case 'V':
				return KeyCode.V;
			case 'W':
				return KeyCode.W;
			case 'X':
				return KeyCode.X;
			case 'Y':
				return KeyCode.Y;
			case 'Z':
				return KeyCode.Z;
			case '[':
				return KeyCode.LeftBracket;
			case '\\':
				return KeyCode.Backslash;
			case ']':
				return KeyCode.RightBracket;
			case '^':
				return KeyCode.Caret;
			case '_':
				return KeyCode.Underscore;
			case '`':
				return KeyCode.BackQuote;
			default:
				return KeyCode.None;
			}
		}
	
}
