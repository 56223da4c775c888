/// <summary>
/// Holds one skill's stat values, as loaded from XML and then scaled to a skill level.
/// </summary>
public class SkillDescribInfo{

	public string tag;
	public int minAtk;
	public int maxAtk;
	public int hp;
	public float range;
	public float duration;
	public float slow;
	public float movespeed;
	public float atkspeed;
	public float critical;
	public float criticalChance;
	public float armor;

}
