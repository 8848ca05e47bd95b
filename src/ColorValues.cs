/// <summary>
/// Names color channels: the RGBA components plus hue, saturation and value.
/// </summary>
public enum ColorValues { R, G, B, A, Hue, Saturation, Value }
