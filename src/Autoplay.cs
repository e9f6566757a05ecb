/// <summary>
/// Binds the engine's generic autoplay to this game by passing its own type.
/// </summary>
public class Autoplay : GameEngineAutoplay<Autoplay>
{
}
