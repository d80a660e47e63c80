/*
 * Gives other scripts indexed access to text, TextMeshPro and slider components, so they can write
 * to them by slot number.
 */
using UnityEngine;

public class GenericTextMeshHolder : MonoBehaviour {

	public TMPro.TextMeshPro[] tmpros;
	public TextMesh[] texts;
	public SliderControl[] sliders;

	public void WriteText(int tm, string txt, Color col){
		// Color and text go to the parent's TextMesh; the child TextMesh gets only the text and
		// keeps its own color.
		texts [tm].transform.parent.GetComponent<TextMesh> ().color = col;
		texts [tm].transform.parent.GetComponent<TextMesh> ().text = txt;
		texts [tm].text = txt;
	}

	public void WriteProText(int tm, string txt){
		tmpros [tm].text = txt;
	}

	public void DisplaySlider(int ind, float val){
		sliders [ind].ShowValue (val);
	}
}
