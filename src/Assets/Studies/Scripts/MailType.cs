/*
 * Mail kinds with explicit numbers; value 4 is unassigned, so a cast of 4 matches no member.
 */
using UnityEngine;

public enum MailType
{
    Normal = 1,
    Gift = 2,
    RequestFriend = 3,
    RequestMentor = 5,
    Message = 6,
    MentorSystemEvent = 7,
    InviteToGuild = 8,
}
