/// <summary>
/// The implicit values 0–2 follow the order of a touch: begin, move, end.
/// </summary>
public enum TouchInputType
{
    TouchBegin,
    Touching,
    TouchEnd,
}
