/*
 * Carries friend-scene state across scene loads, such as the tab and mentor list saved before
 * visiting a camp.
 */
using System.Collections.Generic;

public class FriendSceneParam : SceneParam
{
    public FriendSceneMenuType LastMenu = FriendSceneMenuType.None;
    public bool ReservedShowFindMentorWindow = false;
    public List<FriendSchema> CachedRecommendMentorList;
    public bool ReservedShowRecommenders = false;
    public int recommenderPage = 0;
    public List<RecommenderSchema> CachedRecommenderInfos;
}
