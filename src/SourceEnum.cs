/// <summary>
/// Kinds of audio source: background music and sound effects are never mixed on one source.
/// </summary>
public enum SourceEnum
{
    Music_Bgm,
    effects,
}
