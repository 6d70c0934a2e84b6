// Stand-in for the NGUI widget kit's UILabel: a text widget.
public class UILabel : UIWidget
{
    public string text;
}
