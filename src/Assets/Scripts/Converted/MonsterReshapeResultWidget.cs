/*
 * Shows the stat and battle power preview for a pending reshape and plays the confirm effect. Set
 * hides the widget for a null monster and otherwise passes the monster and an optional preview
 * copy to every stat row under statRoot, including inactive ones.
 */
using UnityEngine;
using Core;

public class MonsterReshapeResultWidget : MonoBehaviour {

	public GameObject statRoot;
	public GameObject changeEffect;
	public GameObject confirmEffect;

    public GameObject battlePowerInfo;
    public UILabel oldBattlePower;
    public UILabel newBattlePower;

    public void OnConfirm()
    {
        confirmEffect.SetActive(true);
        var particles = confirmEffect.GetComponentsInChildren<ParticleSystem>();
        foreach (var item in particles)
        {
            // Each child particle system is set to play once, with looping turned off.
            item.loop = false;
            item.Play();
        }
    }
	public void Set( MonsterInfo info, int reshapeRandSeed )
	{
		if( info == null )
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		// A seed of -1 means no reshape roll is pending, so no change effect is shown and no
		// preview copy is made.
		if( reshapeRandSeed == -1 )
		{
			changeEffect.SetActive(false);
		}
		else
		{
			changeEffect.SetActive(true);
		}

		MonsterInfo reshapeInfo = null;
		if (reshapeRandSeed != -1)
		{
			// The preview works on a clone, so applying the pending seed leaves the shown monster
			// unchanged.
			reshapeInfo = info.Clone() as MonsterInfo;
			reshapeInfo.randSeed = reshapeRandSeed;
			reshapeInfo.applyAndCalcAll( MonsterInfoApplyAndCalcType.All );
		}

		{
			MonsterReshapeResultItem[] items = statRoot.GetComponentsInChildren<MonsterReshapeResultItem>(true);
			foreach( MonsterReshapeResultItem item in items )
			{
				item.Set( info, reshapeInfo);
			}
		}
        
        //전투력
        battlePowerInfo.SetActive(true);
        // With a preview, the new battle power is green when higher, red when lower and white when
        // equal. Without one, both labels show the current value.
        if(reshapeInfo != null){
            int oldBP = info.getBattlePower();
            int newBP = reshapeInfo.getBattlePower();

            oldBattlePower.text = oldBP.ToString();

            Color newColor;
            newColor = Color.white;
            if(newBP > oldBP){
                newColor = Color.green;
            }else if(newBP < oldBP){
                newColor = Color.red;
            }
            newBattlePower.text = string.Format("[{0}]{1}", ColorPack.ColorToHex(newColor), reshapeInfo.getBattlePower().ToString()); 
        }else{
            int currentBP = info.getBattlePower();
            oldBattlePower.text = newBattlePower.text = currentBP.ToString();
        }
	}
}
