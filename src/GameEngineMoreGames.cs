/*
 * Holds the game definitions listed by the more-games menu, each with platform-specific store and
 * trailer links. The list can be sorted by descending priority from the context menu, also in edit
 * mode.
 */
using UnityEngine;

[System.Serializable]
public class GameEngineMoreGamesDefinition {
    public string gameName;
    public int priority;
    public PlatformSpecificString storeLink;
    public PlatformSpecificString trailerLink;
    public string description;
    public Sprite previewSprite;
}

[PrefabAttribute]
[ExecuteInEditMode] // for sorting
public class GameEngineMoreGames : GameEngineSingleton<GameEngineMoreGames> {
    public GameEngineMoreGamesDefinition[] definitions;

    [ContextMenu("Sort by Priority")]
    public void OnSort() {
        System.Array.Sort(definitions, SortArray );
    }

    /// <summary>
    /// Returns -1 when a has the higher priority, so 1, 5, 3 sorts to 5, 3, 1.
    /// </summary>
    public int SortArray( GameEngineMoreGamesDefinition a, GameEngineMoreGamesDefinition b ) {
        if( a.priority == b.priority ) {
            return 0;
        }
        return a.priority > b.priority ? -1 : 1;
    }

}
