/// <summary>
/// Kinds of UI control; None is 0, then Button through Slider are 1 to 8.
/// </summary>
public enum NguiInteractionType
{
    None = 0,

    Button,
    Checkbox,
    ImageButton,

    Input,

    PopupList,
    PopupMenu,

    ScrollBar,
    Slider,
}
