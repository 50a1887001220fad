/*
 * Draws a minimap of the tactics field as a 14 by 7 grid of icons, with the player side in the
 * left seven columns and the mirrored enemy side in the right seven. A line and arrow run from
 * each attacker to the target the sandbox predicts. Awake maps the anchor's children into the
 * icons array and gives each one hidden arrow and taunt children. Invalidate rebuilds everything:
 * it assembles both teams, asks Core.Sandbox for targeting and marks the occupied cells. It then
 * shows or hides icons and draws a straight line, or a Bezier curve when HasBlocked finds a unit
 * on the path.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class TacticsMinimap : MonoBehaviour
{
    const int SizeX = 14;
    const int HalfX = 7;
    const int SizeY = 7;

    public GameObject anchor;
    public GameObject arrowPrefab;
    public GameObject tauntPrefab;
    public float lineWidth;
    public float arrowScale;
    public float startDistance;
    public float endDistance;
    public float tauntScale;
    public Vector2 tauntOffset;

    public Color myColor;
    public Color enemyColor;

    public Color[] priorityColors = new Color[5];    
    
    GameObject leaderMark;
    GameObject leaderIcon;   

	/// <summary>
	/// Flattened grid indexed y * SizeX + x, filled once in Awake.
	/// </summary>
	GameObject[] icons = new GameObject[SizeX * SizeY];

    /// <summary>
    /// Per-cell flags for cells holding a live unit; rebuilt on each Invalidate and read by
    /// HasBlocked to route lines.
    /// </summary>
    bool[] occupationMap = new bool[SizeX * SizeY * 2];

    /// <summary>
    /// Invalidate first puts all icons here, then moves each cell with a live unit to usedIcons;
    /// icons left here are hidden.
    /// </summary>
    List<GameObject> unusedIcons = new List<GameObject>();
    List<GameObject> usedIcons = new List<GameObject>();

    /// <summary>
    /// Quadratic Bezier point: t = 0 gives p0, t = 1 gives p2, and t = 0.5 gives 0.25 p0 + 0.5 p1 +
    /// 0.25 p2, so p1 pulls the middle of the curve toward itself without being reached.
    /// </summary>
    public static Vector2 QuadBezier(Vector2 p0, Vector2 p1, Vector2 p2, float t)
    {
        var ret = new Vector2();
        ret.x = (1 - t) * (1 - t) * p0.x + 2 * (1 - t) * t * p1.x + t * t * p2.x;
        ret.y = (1 - t) * (1 - t) * p0.y + 2 * (1 - t) * t * p1.y + t * t * p2.y;
        return ret;
    }

    /// <summary>
    /// Returns null when the flattened index falls outside the array; callers use this to skip
    /// positions off the grid.
    /// </summary>
    GameObject GetIcon(int x, int y)
    {
        int index = y * SizeX + x;
        if (index < 0 || index >= icons.Length)
            return null;
        return icons[index];
    }

    void ClearOccupationMap()
    {
        for (int i = 0; i < icons.Length; i++)
            occupationMap[i] = false;
    }

    void OccupyPos(int x, int y)
    {
        occupationMap[y * SizeX + x] = true;
    }

    bool IsOccupied(int x, int y)
    {
        return occupationMap[y * SizeX + x] == true;
    }

    /// <summary>
    /// Walks from cell a to cell b in grid units, in parameter steps of 0.25 / length (about a
    /// quarter cell), rounding each sample to a cell and ignoring both end cells. At the first
    /// occupied cell it returns true, with outc as the fraction of the way along. outdir gives the
    /// blocker's side of the line, from the sign of its offset dotted with the perpendicular
    /// (dir.y, -dir.x).
    /// </summary>
    bool HasBlocked(int ax, int ay, int bx, int by, out float outc, out int outdir)
    {
        var va = new Vector2(ax, ay);
        var vb = new Vector2(bx, by);
        var lineLength = (vb - va).magnitude;
        var step = 0.25f / lineLength;
        float c = 0;

        while (c < 1f)
        {
            c += step;
            var p = Vector2.Lerp(va, vb, c);
            var ix = Mathf.RoundToInt(p.x);
            var iy = Mathf.RoundToInt(p.y);
            if ((ax == ix && ay == iy) || (bx == ix && by == iy))
            {
                continue;
            }

            if (IsOccupied(ix, iy))
            {
                // E.g. a = (0,0), b = (4,0): step is 0.0625, and c = 0.25 samples cell (1,0). The
                // perpendicular is (0,-1) and the offset is (1,0), so the dot is 0 and outdir is
                // 0: the blocker sits on the line itself.
                var dv = new Vector2(ix, iy) - va;
                var dir = (vb - va).normalized;
                var direx = new Vector2(dir.y, -dir.x).normalized;
                var dot = Vector2.Dot(direx, dv);
                if (dot < 0) // Right
                    outdir = 1;
                else if (dot > 0) // Left
                    outdir = -1;
                else
                    outdir = 0; // InLine

                outc = c;
                return true;
            }
        }
        outc = 0;
        outdir = 0;
        return false;
    }

    /// <summary>
    /// Each anchor child must be named "x,y", with x 1-based from the left and y counted so that
    /// the highest number lands in row 0; e.g. "3,7" becomes x = 2, y = 0. Icons in the left half
    /// are tinted myColor, the rest enemyColor.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < anchor.transform.childCount; i++)
        {
            var trm = anchor.transform.GetChild(i);
            var name = trm.gameObject.name;
            var sp = name.Split(',');
            sp[0].TrimStart('0');
            sp[1].TrimStart('0');
            var x = int.Parse(sp[0]) - 1;
            var y = SizeY - int.Parse(sp[1]);

            icons[y * SizeX + x] = trm.gameObject;
            trm.GetComponentInChildren<UISprite>().color = (x < HalfX) ? myColor : enemyColor;

            // Invalidate later looks up the arrow and taunt children by these names.
            var arrow = NGUITools.AddChild(trm.gameObject, arrowPrefab);
            arrow.name = "arrow";
            arrow.SetActive(false);

            var taunt = NGUITools.AddChild(trm.gameObject, tauntPrefab);
            taunt.name = "taunt";
            taunt.SetActive(false);
        }
    }

    public void Invalidate()
    {
        var battleScene = SceneParam.Find<BattleSceneParam>();

        // Rebuilds the player side from the formation's tactics plus battle helpers, skipping
        // monsters that can't be found or are dead, so dead units get no targeting entry.
        MonsterTeamInfo myTeam = new MonsterTeamInfo();
        myTeam.tactics = new TeamTacticsInfo();
        foreach (var mtinfo in TacticsScene.Instance.formationGrid.teamTacticsInfo.personal)
        {
            var moninfo = Session.Instance.teamInfo.findMonster(mtinfo.monsterUid);
            if (moninfo == null)
            {
                continue;
            }
            if (BattleSceneParam.isDead(moninfo._id))
            {
                continue;
            }
            myTeam.tactics.personal.Add(mtinfo);
            myTeam.monsters.Add(Session.Instance.teamInfo.findMonster(mtinfo.monsterUid));
        }
        foreach (MonsterHelperInfo helper in battleScene.monsterHelperList)
        {
            var moninfo = helper.MonsterInfo;
            if (moninfo == null)
            {
                continue;
            }
            if (BattleSceneParam.isDead(moninfo._id))
            {
                continue;
            }
            myTeam.tactics.personal.Add(helper.Tactics);
            myTeam.monsters.Add(helper.MonsterInfo);
        }

        MonsterTeamInfo enTeam = TacticsScene.Instance.formationGrid.EnemyTeam;
        // The enemy side is copied the same way, keeping only living monsters; it stays empty when
        // there is no enemy team.
        MonsterTeamInfo enMirrorTeam = new MonsterTeamInfo();
        enMirrorTeam.tactics = new TeamTacticsInfo();
        if (enTeam != null)
        {
            foreach (var mtinfo in enTeam.tactics.personal)
            {
                var moninfo = enTeam.findMonster(mtinfo.monsterUid);
                if(moninfo == null)
                {
                    continue;
                }
                if (BattleSceneParam.isDead(moninfo._id))
                {
                    continue;
                }
                enMirrorTeam.tactics.personal.Add(mtinfo);
                enMirrorTeam.monsters.Add(enTeam.findMonster(mtinfo.monsterUid));
            }
        }

        // The result is read as a map from an attacker id to its target id; pairs where either id
        // has no icon in obejctMap are skipped when drawing.
        var targetingElement = Core.Sandbox.getTargetingInfo((int)battleScene.battleType, battleScene.seed, 40, 16, 7, myTeam, enMirrorTeam);

        // Pools, leader and occupancy are reset before any cell is marked, because each call
        // redraws from scratch.
        leaderIcon = null;
        unusedIcons.Clear();
        usedIcons.Clear();

        foreach (var icon in icons)
        {
            unusedIcons.Add(icon);
        }

        var tauntingIcons = new List<GameObject>();

        ClearOccupationMap();

        var obejctMap = new Dictionary<string, GameObject>();

        var combatantList = TacticsScene.Instance.formationGrid.CombatantList.Cells;
        foreach (var combatant in combatantList)
        {
            if (combatant.Icon == null)
            {
                continue;
            }
            var icon = GetIcon(combatant.X, combatant.Y);
            if (icon == null)
            {
                continue;
            }
            if (BattleSceneParam.isDead(combatant.Icon.monsterInfo._id))
            {
                continue;
            }
            // Player combatants use grid coordinates directly; icons are keyed by monster id so
            // that targeting ids can find them.
            OccupyPos(combatant.X, combatant.Y);
            if (combatant.Icon.isLeader)
                leaderIcon = icon;
            usedIcons.Add(icon);
            unusedIcons.Remove(icon);
            obejctMap.Add(combatant.Icon.monsterInfo._id, icon);
        }

        if (enTeam != null)
        {
            var enTactics = enTeam.tactics;
            foreach (var mtinfo in enTactics.personal)
            {
                // Enemy columns are mirrored: posx 0 lands in column 13, posx 6 in column 7.
                var icon = GetIcon(SizeX - mtinfo.posx - 1, mtinfo.posy);

                if (icon == null)
                {
                    continue;
                }
                if (BattleSceneParam.isDead(mtinfo.monsterUid))
                {
                    continue;
                }
                OccupyPos(SizeX - mtinfo.posx - 1, mtinfo.posy);
                // An id already placed from the formation grid keeps its icon; only new ids are
                // added and checked for taunting.
                if (!obejctMap.ContainsKey(mtinfo.monsterUid))
                {
                    usedIcons.Add(icon);
                    unusedIcons.Remove(icon);
                    obejctMap.Add(mtinfo.monsterUid, icon);

                    if (enTeam != null)
                    {
                        var minfo = enTeam.findMonster(mtinfo.monsterUid);
                        var sklist = minfo.getDefaultSkillList();
                        foreach (var skinfo in sklist)
                        {
                            var skl = BalanceManager.getSkillTable().getInfo(skinfo.skillType);
                            var marker = skl.header.skillMarkType;
                            var MARK_BEHAVIOR_FORCETARGET = 0x4E00;
                            // The icon gets the taunt marker if any default skill's marker shares
                            // a bit with this mask; the same icon may be added more than once,
                            // which only repeats a Contains hit.
                            if ((marker & MARK_BEHAVIOR_FORCETARGET) != 0)
                            {
                                tauntingIcons.Add(icon);
                            }
                        }
                    }
                }
            }
        }

        if(leaderIcon != null)
        {
            // The leader mark is loaded once and then re-parented onto the icon that holds the
            // leader on each call.
            if(leaderMark == null)
            {
                leaderMark = ResourceManager.LoadByPath("Ui/_Prefab/Tactics/TacticsMinimapLeader_Prefab") as GameObject;
            }
            leaderMark.transform.parent = leaderIcon.transform;
            leaderMark.transform.localPosition = Vector3.zero;
            leaderMark.SetActive(true);
        }
        else if(leaderMark != null)
        {
            leaderMark.SetActive(false);
        }

        // Line and arrow are switched off on every shown icon first, so an icon with no target
        // this time keeps no old line.
        foreach (var usedIcon in usedIcons)
        {
            usedIcon.SetActive(true);
            var lrenderer = usedIcon.GetComponent<LineRenderer>();
            lrenderer.enabled = false;
            var arrow = usedIcon.transform.FindChild("arrow").gameObject;
            arrow.SetActive(false);

            if(tauntingIcons.Contains(usedIcon))
            {
                var taunt = usedIcon.transform.FindChild("taunt");
                taunt.gameObject.SetActive(true);
                taunt.localScale = new Vector3(tauntScale, tauntScale, tauntScale);
                taunt.localPosition = new Vector3(tauntOffset.x, tauntOffset.y, 0);
            }
            else
            {
                usedIcon.transform.FindChild("taunt").gameObject.SetActive(false);
            }
        }
        foreach (var usedIcon in unusedIcons)
        {
            usedIcon.SetActive(false);
        }

        if (targetingElement != null)
        {
            foreach (var key in targetingElement.Keys)
            {
                GameObject target = null;
                if (obejctMap.TryGetValue(key, out target) == false)
                    continue;
                GameObject targetTarget = null;
                if (obejctMap.TryGetValue(targetingElement[key], out targetTarget) == false)
                    continue;

                var lrenderer = target.GetComponent<LineRenderer>();
                lrenderer.enabled = true;
                lrenderer.SetWidth(lineWidth, lineWidth);
                var color = Color.white;
                // Line colour comes from the attacker's attack priority step when it is in the
                // player team; otherwise it stays white.
                var minfo = myTeam.tactics.find(key);
                if (minfo != null)
                {
                    color = priorityColors[minfo.attackPriorityStep];
                }
                lrenderer.SetColors(color, color);

                var myMTInfo = enMirrorTeam.tactics.find(targetingElement[key]);

                var start = target.transform.position;
                var end = targetTarget.transform.position;
                var lineDirection = (end - start).normalized;

                // HasBlocked works in grid cells, so the target's column is mirrored the same way
                // as when its icon was placed.
                int myX = minfo.posx;
                int myY = minfo.posy;
                int enX = SizeX - myMTInfo.posx - 1;
                int enY = myMTInfo.posy;

                float outc; int outDir;

                // Straight case: the line is shortened by startDistance and endDistance in world
                // units so it doesn't cover the icons, and the arrow sits at the shortened end.
                if (HasBlocked(myX, myY, enX, enY, out outc, out outDir) == false)
                {
                    start += lineDirection * startDistance;
                    end -= lineDirection * endDistance;

                    lrenderer.SetVertexCount(2);
                    lrenderer.SetPosition(0, start);
                    lrenderer.SetPosition(1, end);

                    var arrow = target.transform.FindChild("arrow");
                    arrow.gameObject.SetActive(true);
                    arrow.position = end;

                    // Vector3.Angle is unsigned, so the sign comes from the vertical direction;
                    // e.g. a line pointing straight up gives 90, negated to -90, and AngleAxis(90)
                    // about z turns a right-pointing arrow upward.
                    var angle = Vector3.Angle(Vector3.right, lineDirection);
                    if (end.y > start.y)
                        angle = -angle;
                    var rot = Quaternion.AngleAxis(-angle, new Vector3(0, 0, 1));
                    arrow.rotation = rot;
                    arrow.localScale = new Vector3(arrowScale, arrowScale, arrowScale);
                    var sprite = arrow.GetComponent<UISprite>();
                    sprite.color = color;
                }
                else
                {
                    // Blocked case: midPoint is the world point at the fraction where the blocker
                    // was found, and normal is perpendicular to the line in the screen plane.
                    var midPoint = Vector3.Lerp(start, end, outc);
                    var normal = Vector3.Cross(lineDirection, Vector3.forward);
                    if (outDir != 0)
                    {
                        if (outDir < 0)
                        {
                            normal = -normal;
                        }
                    }
                    else
                    {
                        // With the blocker exactly on the line, the rows decide the bend side; for
                        // lines within one row, attackers in even columns flip to the other side.
                        if (myY < enY)
                            normal = -normal;
                        else if (myY == enY && (myX % 2) == 0)
                            normal = -normal;
                    }

                    // The control point sits 0.1 world units off the line at the blocker, which
                    // bends the curve toward that side.
                    var ctr1 = midPoint + normal * .1f;

                    lrenderer.SetVertexCount(16);
                    var lastpos = start;
                    for(int i = 0; i < 16; i++)
                    {
                        var step = i / 15f;                        
                        // Each of the 16 samples maps i / 15 into the range startDistance * 2 to 1
                        // - endDistance * 2, trimming both ends of the curve; here the distances
                        // act as fractions of the curve parameter.
                        step = Mathf.Lerp(startDistance * 2, 1f - endDistance * 2, step);           
                        var p = QuadBezier(start, ctr1, end, step);
                        var pos = new Vector3(p.x, p.y, start.z);
                        lrenderer.SetPosition(i, pos);

                        if(i == 15)
                        {                            
                            // The arrow at the last sample is rotated along the final segment,
                            // from lastpos to pos, so it follows the direction in which the curve
                            // ends.
                            var arrow = target.transform.FindChild("arrow");
                            arrow.gameObject.SetActive(true);
                            arrow.position = pos;
                            var angle = Vector3.Angle(Vector3.right, (pos - lastpos).normalized);
                            if (pos.y > lastpos.y)
                                angle = -angle;
                            var rot = Quaternion.AngleAxis(-angle, new Vector3(0, 0, 1));
                            arrow.rotation = rot;
                            arrow.localScale = new Vector3(arrowScale, arrowScale, arrowScale);
                            var sprite = arrow.GetComponent<UISprite>();
                            sprite.color = color;
                        }

                        lastpos = pos;
                    }
                }
            }
        }
    }
}
