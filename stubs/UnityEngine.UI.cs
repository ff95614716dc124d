// Stand-in for Unity's UI components (UnityEngine.UI): a label's text and a slider's value, with
// nothing drawn.
namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
	}

	// The value is not clamped.
	public class Slider : Behaviour {
		public float value;
	}
}
