/*
 * Minimum and recommended game versions, each held as string entries scoped by platform and
 * version.
 */
using System.Collections.Generic;

public class GameEnginePlayerAccountTitleDataVersion
{
    public List<GameEnginePlayerAccountAppSpecificData<string>> MinimumRequiredGameVersion;
    public List<GameEnginePlayerAccountAppSpecificData<string>> RecommendedGameVersion;
}
