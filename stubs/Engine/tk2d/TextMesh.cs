// Stand-in for 2D Toolkit's text mesh: holds its text and colour; the host's `screen` lists its text.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour, IScreenText
{
    [SerializeField] string _text = "";
    [SerializeField] Color _color = Color.white;

    public string text { get => _text; set => _text = value; }
    public Color color { get => _color; set => _color = value; }
    public string ScreenText => _text;
}
