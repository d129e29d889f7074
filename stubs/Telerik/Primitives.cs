// Stand-in for Telerik WinControls: the primitive elements (fill, border, text, image) that the
// element trees hold; their values are kept and read by the owning controls.
namespace Telerik.WinControls.Primitives
{
    public class FillPrimitive : RadElement { }
    public class BorderPrimitive : RadElement { }
    public class TextPrimitive : RadElement { }
    public class ImagePrimitive : RadElement { }
    public class TitleBarTextPrimitive : TextPrimitive { }
}
