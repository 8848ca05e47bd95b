/*
 * Serializable float settings holding a default value with minimum and maximum bounds.
 */
using System;

[Serializable]
public struct FloatRange
{
  public float Default;
  public float Min;
  public float Max;
}
