// Stand-in for NGUI's UIScrollBar: a slider whose value a scroll view sets from its content position.
public class UIScrollBar : UISlider
{
	public float barSize = 1f;
}
