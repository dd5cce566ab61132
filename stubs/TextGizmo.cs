// Stand-in for the community TextGizmo script: draws the text at the position as one gizmo line of the
// Unity stand-in's output, beside Gizmos.DrawLine's lines.
using UnityEngine;

public class TextGizmo {
	public static void Draw (Vector3 position, string text) {
		System.Console.WriteLine("text " + position + " " + text);
	}
}
