/// <summary>
/// Lets a snap scroll view ask its host which page holds the selected entry.
/// </summary>
public interface IGameEngineSnapScrollViewSelection
{
    int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView view);
}
