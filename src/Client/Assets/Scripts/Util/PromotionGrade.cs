/*
 * Shows a promotion grade as a sprite and a localized label, each named by appending the grade
 * number to a fixed prefix. The first Set fills any unassigned sprite or label from the children.
 */
using UnityEngine;

public class PromotionGrade : MonoBehaviour {
	public UISprite	sprite			= null;
	public UILabel	label			= null;
	public bool inited = false;

	// Use this for initialization
	void Start () 
	{
		//lazy
	}
	
	void Init()
	{
		// Runs once. After that, a child that was not found stays null and Set skips it.
		if(inited == true)
			return;

		inited = true;

		if(sprite == null)
		{
			sprite = this.GetComponentInChildren<UISprite>();
		}
		if(label == null)
		{
			label = this.GetComponentInChildren<UILabel>();
		}
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public static string getSpriteName( int promotionGrade )
	{
		return "Icon_Promption_" + promotionGrade;
	}

	public static string getGradeText( int promotionGrade )
	{
		return Localizer.LT( "PromotionGrade_" + promotionGrade );
	}

	public void Set( int promotionGrade )
	{
		Init();

		if(sprite != null)
		{
			sprite.spriteName = getSpriteName(promotionGrade);
		}

		if(label != null)
		{
			label.text = getGradeText(promotionGrade);
		}
	}

	public void Set( Core.MonsterInfo monsterInfo )
	{
		this.Set( monsterInfo.promotionGrade );
	}
}
