/*
 * Adds a fee, a single prize and a prize list to the title-data event configuration.
 */
using System.Collections.Generic;

public class EventConfiguration : GameEnginePlayerAccountTitleDataEventConfiguration
{
    public int Fee;
    public int Prize;
    public List<int> Prizes;
}
