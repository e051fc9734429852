using UnityEngine;

/// <summary>
/// What a Facebook post shows of a hero (res.facebookHero_dict by hero type).
/// </summary>
public class facebookHeroRes {
	public string picID;								// picture file name on the site
}
