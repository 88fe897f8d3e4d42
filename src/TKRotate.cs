/// <summary>
/// Drag gesture of the menu map: the same touch reading as the turning pad (delta is the finger's
/// movement since the previous frame times Sensitivity).
/// </summary>
public class TKRotate : TKUIRotator
{
}
