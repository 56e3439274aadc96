/*
 * Static shop catalogue. ShopClass.ShopContent lists 18 entries in ascending price order: the
 * first is free, then 60 and 200, then from 500 the price rises by 300 per entry up to 4700. The
 * image field is not set here and stays null.
 */
using UnityEngine;

public class ShopData 
{
	public int price;
	public string name;
	public Sprite image;
}

public static class ShopClass
{
	/// <summary>
	/// The array is static and shared, so a change to any entry is seen by every reader.
	/// </summary>
	public static ShopData[] ShopContent = new ShopData[]{
		new ShopData{price=0, name="SECURITY"},
		new ShopData{price=60, name="DREAD"},
		new ShopData{price=200, name="LOIS"},
		new ShopData{price=500, name="OUTLAW"},
		new ShopData{price=800, name="CINDY"},
		new ShopData{price=1100, name="INDIANA"},
		new ShopData{price=1400, name="ZOMBIE SLAYER"},
		new ShopData{price=1700, name="BRITNEY PEAR"},
		new ShopData{price=2000, name="ROCK 'N ROLL LEGEND"},
		new ShopData{price=2300, name="PILOT"},
		new ShopData{price=2600, name="PUNK"},
		new ShopData{price=2900, name="SIMPLE MAN"},
		new ShopData{price=3200, name="VAMPIRE"},
		new ShopData{price=3500, name="DARK SIDE"},
		new ShopData{price=3800, name="ROBOT HELMET"},
		new ShopData{price=4100, name="IRON HELMET"},
		new ShopData{price=4400, name="WAR"},
		new ShopData{price=4700, name="ALIEN HELMET"}
	};
}
