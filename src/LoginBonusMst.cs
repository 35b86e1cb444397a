/*
 * Each LoginBonusMst holds a round, texts, images and a stamp-count list.
 */
using System.Collections.Generic;

public class LoginBonusList
{
    public int stampcnt;
    public string icon;
}

public class LoginBonusMst
{
	public int round;
	public string desc;
	public string image;
    public string campaign;
    public List<LoginBonusList> bounus;
}
