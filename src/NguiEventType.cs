/// <summary>
/// UI event kinds; None is 0 and the rest count upward from 1.
/// </summary>
public enum NguiEventType
{
    None = 0,

    onHover,
    onPress,
    onClick,

    onDoubleClick,
    onSelect,

    onDrag,
    onDrop,

    onInput,
    onSubmit,

    onTooltip,

    onSelectionChange,
}
