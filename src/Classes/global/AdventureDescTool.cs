/*
 * Maps stage and area ids to localized names, folding offset ids onto base names.
 */
using Core;

public static class AdventureDescTool
{
    public static string BuildStageName(int stageId)
    {
        if (StageID.IsEliteStage(stageId))
        {
            // An elite id 10203 would read StageName_203.
            stageId -= 10000;
        }
        return StringResourceManager.localize("StageName_" + stageId);
    }

    public static string BuildAreaName(int areaId)
    {
        if(100<= areaId && areaId < 200)
        {
            // Area 105 reads AreaName_5.
            areaId -= 100;
        }
        return StringResourceManager.localize("AreaName_" + areaId);
    }
}
