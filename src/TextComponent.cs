using Entitas;

/// <summary>
/// Holds a text string on an entity.
/// </summary>
[Game]
public class TextComponent : IComponent
{
    public string value;
}
