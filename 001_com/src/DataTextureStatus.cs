using System;

/// <summary>
/// Status texture entry of a character's texture data; the code reads none of its values.
/// </summary>
[Serializable]
public class DataTextureStatus
{
}
