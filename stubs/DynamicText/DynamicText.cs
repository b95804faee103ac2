// Stand-in for DynamicText, the text mesh component: keeps the text and its colour.
using UnityEngine;

public class DynamicText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public void SetText(string value) { text = value; }
}
