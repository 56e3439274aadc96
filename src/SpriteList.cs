/*
 * Holds sprite references assigned in the Inspector for other components to read; nothing here
 * loads or uses them.
 */
using UnityEngine;

public class SpriteList : MonoBehaviour
{
	/// <summary>
	/// Twenty character sprites, numbered from 1.
	/// </summary>
	public Sprite character1;
	public Sprite character2;
	public Sprite character3;
	public Sprite character4;
	public Sprite character5;
	public Sprite character6;
	public Sprite character7;
	public Sprite character8;
	public Sprite character9;
	public Sprite character10;
	public Sprite character11;
	public Sprite character12;
	public Sprite character13;
	public Sprite character14;
	public Sprite character15;
	public Sprite character16;
	public Sprite character17;
	public Sprite character18;
	public Sprite character19;
	public Sprite character20;

	/// <summary>
	/// Four security talk poses.
	/// </summary>
	public Sprite securityTalkLeft;
	public Sprite securityTalkRight;
	public Sprite securityTalkCurse;
	public Sprite securityTalkShare;

	/// <summary>
	/// Eighteen security head sprites, numbered 0 to 17.
	/// </summary>
	public Sprite securityHead0;
	public Sprite securityHead1;
	public Sprite securityHead2;
	public Sprite securityHead3;
	public Sprite securityHead4;
	public Sprite securityHead5;
	public Sprite securityHead6;
	public Sprite securityHead7;
	public Sprite securityHead8;
	public Sprite securityHead9;
	public Sprite securityHead10;
	public Sprite securityHead11;
	public Sprite securityHead12;
	public Sprite securityHead13;
	public Sprite securityHead14;
	public Sprite securityHead15;
	public Sprite securityHead16;
	public Sprite securityHead17;

}
