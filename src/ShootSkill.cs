/*
 * A Unity component that drives one hero skill object from launch to destruction, choosing its
 * behaviour by the string in skillName. The spawning code calls setInfo for base stats and tag,
 * setLvUpInfo for per-level increments, and skillLevelUp to fold them into the live fields. Shoot
 * then flips the object toward its target, starts any per-skill coroutine or delayed call, tweens
 * it to the attack point and schedules its destruction after duration. Trigger enter and exit
 * callbacks apply damage, stuns, pulls or buffs to touched monsters and heroes, often by starting
 * same-named coroutines on their MonsterDamaged or HeroControl. Fields such as pos, hitted and
 * minatk are shared between Shoot, the triggers and the coroutines.
 */
using UnityEngine;
using System.Collections;

public class ShootSkill : MonoBehaviour
{
	public int index;
	public CircleCollider2D mCollider;
	/// <summary>
	/// Target point stored by Shoot and used as the spawn spot for effects and sounds; MiniCyclone
	/// and RainbowRing overwrite it with the touched monster's position.
	/// </summary>
	Vector3 pos;
	public HeroControl mHero;
	public Vector3 heroPos;
	Transform follwingTarget;
	bool isFollowing;
	/// <summary>
	/// Set on the first monster hit by FireBall, TriggerBoomb and LightningBolt so one-shot
	/// reactions run once; the TriggerBoomb coroutine polls it to detonate early.
	/// </summary>
	bool hitted;
	public string skillName;
	public string mTag;
	public int minatk;
	public int addMinAtk;
	public int maxatk;
	public int addMaxAtk;
	public float duration;
	public float addDuration;
	public long damage;
	/// <summary>
	/// Reused as a general per-skill number: a percent of HP or gold, a stun argument passed to
	/// StartStun, an armor amount, or a damage multiplier for NuclearBomb.
	/// </summary>
	public float slow;
	public float addSlow;
	public float range;
	public float addRange;
	public float shootSpeed;
	public float addShootSpeed;
	static System.Collections.Generic.Dictionary<string,int> aba;

	void Start(){
		mCollider = gameObject.GetComponent<CircleCollider2D>();
	}
	void OnDestroy(){
		mCollider = null;
		mHero = null;
		follwingTarget = null;
		skillName = null;
		mTag = null;
	}
	
	/// <summary>
	/// Stops the iTween move, then each frame steps toward follwingTarget at 0.5 units per second;
	/// it never ends by itself and runs until stopped or the object is destroyed.
	/// </summary>
	IEnumerator followingMonster(){
		iTween.Stop(gameObject);
		while(true){
			transform.position = Vector3.MoveTowards(transform.position, follwingTarget.position,
		                                         Time.deltaTime * 0.5f);
		yield return 0;
		}

	}


	/// <summary>
	/// skillName must already be set, because the MiniCyclone check calls Equals on it and a null
	/// skillName throws here; gameObject.tag also requires _tag to be a tag defined in the project.
	/// </summary>
	public void setInfo(string _tag, int _min, int _max, float dur, float _slow, float _range, float _shootSpeed){

		mTag = _tag;
		minatk = _min;
		maxatk = _max;
		duration = dur;
		slow = _slow;
		range = _range;
		shootSpeed = _shootSpeed;

		gameObject.tag = mTag;
		if(skillName.Equals ("MiniCyclone"))
			transform.localRotation = Quaternion.Euler (new Vector3 (315, 0, 0));
	}
	/// <summary>
	/// Only stores the increments; nothing changes until skillLevelUp reads them, so this call must
	/// come first.
	/// </summary>
	public void setLvUpInfo(int _min, int _max, float dur, float _slow, float _range, float _shootSpeed){
		
		addMinAtk = _min;
		addMaxAtk = _max;
		addDuration = dur;
		addSlow = _slow;
		addRange = _range;
		addShootSpeed = _shootSpeed;
		
	}

	/// <summary>
	/// Attack grows by addMinAtk*i for every i from 2 to level, so with minatk 10, addMinAtk 2 and
	/// level 3 the result is 10+4+6 = 20, then 40 with magicAtk 2. The other stats grow linearly,
	/// e.g. duration += addDuration*2 at level 3. Level 1 adds nothing. The fields are changed in
	/// place, so a second call stacks on the first.
	/// </summary>
	public void skillLevelUp(int level, int magicAtk){
			for(int i = 2; i <= level; i++){
				minatk += addMinAtk * i;
				maxatk += addMaxAtk  * i;		
			}

		// A magicAtk of zero or less leaves attack unscaled instead of zeroing it.
		if(magicAtk > 0){
			minatk *= magicAtk;
			maxatk *= magicAtk;
		}
			duration += addDuration  * (level-1);
			slow += addSlow  * (level-1);
			range += addRange  * (level-1);
			shootSpeed += addShootSpeed  * (level-1);
	}

	
	/// <summary>
	/// heroPos must be set before this call; an attack point with x equal to the hero's gets the
	/// mirrored scale of -1.
	/// </summary>
	public void Shoot(Vector3 attackPoint){

		pos = attackPoint;

		if(pos.x > heroPos.x)
		{
			transform.localScale = new Vector3 (1, 1, 1);
		}
		else
		{
			transform.localScale = new Vector3 (-1, 1, 1);
		}

		#region 광역 스킬
		if(skillName.Equals("BlackHole")){

			StartCoroutine("Vibe");
			// Widens the trigger circle to the skill's range so the pull catches monsters across
			// that area.
			mCollider.radius = range;
		}
		else if(skillName.Contains("FireWall")){
			// Contains rather than Equals, so LightFireWall also takes this branch and vibrates.
			StartCoroutine("Vibe");

		} else if(skillName.Equals("AcidRain")){
			StartCoroutine("Vibe");
		} else if(skillName.Equals("JhawkShot")){
				// Extends the target to attackPoint + 10*(attackPoint - heroPos): with the hero at
				// (0,0) and a tap at (1,0) the shot flies to (11,0). shootSpeed is the tween time,
				// so multiplying it by 10 keeps the longer flight from looking faster.
				pos = attackPoint = pos + new Vector3((attackPoint.x-heroPos.x) * 10f, (attackPoint.y-heroPos.y)  * 10f, 0);
				shootSpeed = shootSpeed * 10;
				setParticleAngle(attackPoint);
		}
		else if(skillName.Equals("SwordForce")){

			setParticleAngle(attackPoint);
		}
		else if(skillName.Equals("FireCanon")){
			float angle = AngleBetweenVector2(attackPoint, heroPos);
			// Mirrors angles past vertical back into -90..90, e.g. 120 becomes 60 and -150 becomes
			// -30, before converting to radians for the particle rotation.
			if(angle < -90f) {
				float d = angle + 90f; 
				angle = -90f - d;
			} else if(angle > 90f) {
				float d = angle - 90f; 
				angle = 90f - d;
			}
			angle = angle*Mathf.PI/180;
			ParticleSystem.MainModule sh = gameObject.GetComponent<ParticleSystem>().main;
			sh.startRotation = angle;
		}
		else if(skillName.Equals("GoldSteal")){
			StartCoroutine("GoldSteal");
		} else if(skillName.Equals("BambooRain")){
			StartCoroutine("BambooRain");
			} else if(skillName.Equals("TriggerBoomb")){
			StartCoroutine("TriggerBoomb");
		}else if(skillName.Equals("NuclearBomb")){
			// Hits only register once NuclearBomb enables the CircleCollider2D three seconds
			// later.
			Invoke("NuclearBomb", 3f);
		}else if(skillName.Equals("MegaCrush")){	
		// Holds the hero idle, halts its target search and cuts moveSpeedPercent by 100 until
		// MegaCrush restores all three five seconds later; both halves must stay matched.
		mHero.mAnimator.SetBool("skill_idle", true);
		mHero.findEnemy.StopCoroutine ("FindTargetMonsterAttack");
		mHero.moveSpeedPercent -= 100;
			Invoke("MegaCrush", 5);
		}else if(skillName.Equals("BloodHole")){
			mHero.mAnimator.SetBool("skill_idle", true);
			// The idle pose lasts 1.5 seconds, cleared by diableBloodHoleAnim.
			Invoke("diableBloodHoleAnim", 1.5f);
		}
		#endregion
		// Following skills move through followingMonster, which stops this tween once a monster
		// is touched, so iTween does not also drive the position.
		if(!isFollowing)
			iTween.MoveTo(gameObject, iTween.Hash(
			"position", attackPoint, "easetype", iTween.EaseType.easeOutCubic,
			"time", shootSpeed));
		
		// Pending Invoke calls die with the object, so NuclearBomb and MegaCrush only run if
		// duration exceeds their 3 and 5 second delays.
		Destroy(this.gameObject, duration);
	}
	

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Monster"))
		{
			// Rolled again for every monster entered; Random.Range with ints excludes the maximum,
			// so damage runs from minatk to maxatk-1.
			damage = Random.Range(minatk, maxatk);
			
			MonsterControl mob = other.gameObject.GetComponent<MonsterControl>();
			
			switch(skillName){
			#region 파이어볼
			case "FireBall":
					
					mob.hitBySkill(damage, mTag);
					if(!hitted){
						hitted = true;
						// Every monster entered takes damage, but the impact effect spawns only
						// once, at the target point rather than the monster.
						MakeEffect(string.Format("Effect/{0}", skillName), pos);
					}
					break;
#endregion
#region 트리거 폭탄
			case "TriggerBoomb":
				// Adds slow percent of the monster's current HP: 1000 HP with slow 5 adds 50.
				// Setting hitted makes the TriggerBoomb coroutine detonate.
				int percDamage = (int)(mob.getHp() * (slow * 0.01f));
				damage += percDamage;
				mob.hitBySkill(damage, mTag);
				if(!hitted)
				{
					hitted = true;
				}
				break;
			#endregion
			#region 아이스 볼
			case "IceBall":
					// The MonsterDamaged flag stops a second overlapping skill from restarting the
					// effect while it is set; in this class only JhawkShot, BambooRain and
					// SwordForce clear their flags, on exit.
					if(!other.GetComponent<MonsterDamaged>().isIceBall){
					other.GetComponent<MonsterDamaged>().isIceBall = true;
					other.GetComponent<MonsterDamaged>().StopCoroutine("IceBall");
					other.GetComponent<MonsterDamaged>().StartCoroutine("IceBall", this.gameObject);
					}
					break;
				
#endregion
#region 러닝 볼트
			case "LightningBolt":
					// Only the first monster touched takes direct damage and launches the repeated
					// random strikes.
					if(!hitted)
					{
						mob.hitBySkill(damage, mTag);
						hitted = true;
						StartCoroutine("LightningBolt");
					}
					break;
				
#endregion
#region 블랙홀
			case "BlackHole":
					// Bosses are left out; the pull starts only on monsters that also carry
					// MonsterMove.
					if(mob.type.Equals("boss"))
						return;
					if(other.GetComponent<MonsterMove>())
					{
						other.GetComponent<MonsterDamaged>().StartCoroutine("BlackHole", this.gameObject);
					}
					break;
#endregion
#region 썬더볼
			case "ThunderBall":
				// Unlike BlackHole, damage lands on bosses too before the boss check skips the
				// pull.
				mob.hitBySkill(damage, mTag);
				
				if(mob.type.Equals("boss"))
					return;
				if(other.GetComponent<MonsterMove>())
				{
					other.GetComponent<MonsterDamaged>().StartCoroutine("BlackHole", this.gameObject);
				}
					break;
#endregion
#region 스타 그라비티
			case "StarGravity":
				// Every monster is stunned, bosses included; only non-bosses are then dragged to
				// the hero's AttackSpot over two seconds.
				other.GetComponent<MonsterDamaged>().StartCoroutine("StartStun", slow);
				if(mob.type.Equals("boss"))
					return;
				iTween.MoveTo(other.gameObject, mHero.AttackSpot.position, 2f);
					break;
				#endregion
#region 블랙볼
			case "BlackBall":
					if(!other.GetComponent<MonsterDamaged>().isBlackBall){
				other.GetComponent<MonsterDamaged>().isBlackBall = true;
				other.GetComponent<MonsterDamaged>().StopCoroutine("BlackBall");
				other.GetComponent<MonsterDamaged>().StartCoroutine("BlackBall", this.gameObject);
					}
					break;
			#endregion
#region 파이어월
			case "FireWall":
					if(!other.GetComponent<MonsterDamaged>().isFireWall){
					other.GetComponent<MonsterDamaged>().isFireWall = true;
					other.GetComponent<MonsterDamaged>().StopCoroutine("FireWall");
						other.GetComponent<MonsterDamaged>().StartCoroutine("FireWall", this.gameObject);
					}
					break;
			case "LightFireWall":
				if(!other.GetComponent<MonsterDamaged>().isLightFireWall){
					other.GetComponent<MonsterDamaged>().isLightFireWall = true;
					other.GetComponent<MonsterDamaged>().StopCoroutine("LightFireWall");

					other.GetComponent<MonsterDamaged>().StartCoroutine("LightFireWall", this.gameObject);
				}
				break;
#endregion
#region 블랙워터
			case "BlackWater":
				if(!other.GetComponent<MonsterDamaged>().isBlackWater){
					other.GetComponent<MonsterDamaged>().isBlackWater = true;
					other.GetComponent<MonsterDamaged>().StopCoroutine("BlackWater");

					other.GetComponent<MonsterDamaged>().StartCoroutine("BlackWater", this.gameObject);
				}
					break;
			#endregion
#region 엑시드 레인
			case "AcidRain":
					if(!other.GetComponent<MonsterDamaged>().isAcidRain){
					other.GetComponent<MonsterDamaged>().isAcidRain = true;
					other.GetComponent<MonsterDamaged>().Tag = mTag;

						other.GetComponent<MonsterDamaged>().StartCoroutine("AcidRain", this.gameObject);	
					}
					break;
#endregion
#region 맹독가스
			case "ToxicGass":
					if(!other.GetComponent<MonsterDamaged>().isToxicGass){
					other.GetComponent<MonsterDamaged>().isToxicGass = true;
					other.GetComponent<MonsterDamaged>().Tag = mTag;
					other.GetComponent<MonsterDamaged>().slow = slow;
						other.GetComponent<MonsterDamaged>().StartCoroutine("ToxicGass", this.gameObject);
					}
					break;
#endregion
#region 매의 눈
			case "HawkEye":
					if(!other.GetComponent<MonsterDamaged>().isHawkEye){
						other.GetComponent<MonsterDamaged>().isHawkEye = true;
						other.GetComponent<MonsterDamaged>().Tag = mTag;
					
						other.GetComponent<MonsterDamaged>().StartCoroutine("HawkEye", this.gameObject);
					}
					break;
				
#endregion
#region 미니 사이클론
			case "MiniCyclone":
					// Each new monster touched becomes the follow target; stopping before starting
					// keeps a single follow loop running.
					pos = other.transform.position;
					isFollowing = true;
					follwingTarget = other.transform;
					
					StopCoroutine("followingMonster");
					StartCoroutine("followingMonster");
					mob.hitBySkill(damage, mTag);
					break;
#endregion
#region 레인보우 링
			case "RainbowRing":
					pos = other.transform.position;
					isFollowing = true;
					follwingTarget = other.transform;
					
					StopCoroutine("followingMonster");
					StartCoroutine("followingMonster");
					mob.hitBySkill(damage, mTag);
					break;
#endregion
#region 몬스터(록볼)스턴시키는 스킬
			case "RockStun":
				mob.hitBySkill(damage, mTag);
				other.GetComponent<MonsterDamaged>().StartCoroutine("StartStun", slow);
					break;
			#endregion
				#region 몬스터(와일드 불) 스턴시키는 스킬
			case "WildCrush":
				mob.hitBySkill(damage, mTag);
				other.GetComponent<MonsterDamaged>().StartCoroutine("StartStun", slow);
				break;
#endregion
#region 메가 크러시
			case "MegaCrush":
				mob.hitBySkill(damage, mTag);	
				other.GetComponent<MonsterDamaged>().StartCoroutine("StartStun", slow);
					break;
#endregion
#region 푸시로 스킬
			case "PushiRo":
				mob.hitBySkill(damage, mTag);
				other.GetComponent<MonsterDamaged>().StartCoroutine("StartStun", slow);
					break;
#endregion
#region 파이어 캐넌
			case "FireCanon":
				mob.hitBySkill(damage, mTag);
				other.GetComponent<MonsterDamaged>().StartCoroutine("StartStun", slow);
				break;
#endregion
#region 강력한 스킬		
			case "SkeletonShoot":
				mob.hitBySkill(damage, mTag);
				other.GetComponent<MonsterDamaged>().StartCoroutine("StartStun", slow);
			break;
			#endregion
#region 제이 매 스킬
			case "JhawkShot":
				if(!other.GetComponent<MonsterDamaged>().isJhawkShot){
					other.GetComponent<MonsterDamaged>().isJhawkShot = true;
					other.GetComponent<MonsterDamaged>().StopCoroutine("JhawkShot");
					other.GetComponent<MonsterDamaged>().StartCoroutine("JhawkShot", this.gameObject);
					MakeEffect("Sound/HeroSkill/JhawkShot", pos);
					// Only the first entry per flag lengthens the tween time by 5, while every
					// entry reissues the move to pos.
					shootSpeed += 5;
				}
				iTween.MoveTo(gameObject, iTween.Hash(
				"position", pos, "easetype", iTween.EaseType.easeOutCubic,
				"time", shootSpeed));
				break;
#endregion
#region 소드 포스
			case "SwordForce":
				if(!other.GetComponent<MonsterDamaged>().isSwordForce){

				other.GetComponent<MonsterDamaged>().isSwordForce = true;
				other.GetComponent<MonsterDamaged>().StopCoroutine("SwordForce");
				other.GetComponent<MonsterDamaged>().StartCoroutine("SwordForce", this.gameObject);
				}
					break;
#endregion
#region 골드 스틸
			case "GoldSteal":
					if(mob.type.Equals("normal") || mob.type.Equals("epic") || mob.type.Equals("archer")){
					// Takes slow percent of the monster's gold, at least 1: 30 gold with slow 10
					// gives 3. It accumulates into minatk, which the GoldSteal coroutine pays out
					// one second after Shoot; monsters entered after that add nothing paid.
					float gold = mob.getGold() * (slow * 0.01f);
						
					if(gold < 1)
						gold = 1;

					minatk += (int)gold;
		
					}
					
					break;
#endregion

#region 대나무 비
			case "BambooRain":
				if(!other.GetComponent<MonsterDamaged>().isBambooRain){
					other.GetComponent<MonsterDamaged>().isBambooRain = true;
					other.GetComponent<MonsterDamaged>().StopCoroutine("BambooRain");
					other.GetComponent<MonsterDamaged>().StartCoroutine("BambooRain", this.gameObject);
				}
				break;
				#endregion
			#region 핵폭탄
			case "NuclearBomb":
				int per = 0;
				// Below half of the initial HP the hit adds damage*slow, so 100 damage with slow
				// 0.5 deals 150.
				if(mob.getHp() < (int)(mob.getInitHp() * 0.5f)){
					per = (int)(damage * slow);
				}
				mob.hitBySkill(damage + per, mTag);
				break;
#endregion
			#region 토템 힐
			case "TotemHeal":

				other.GetComponent<MonsterDamaged>().StartCoroutine("TotemHeal", this.gameObject);

				break;
#endregion
#region 토템 아머
			case "TotemArmor":
				// Lowers the monster's armor by slow on entry; OnTriggerExit2D adds the same
				// amount back.
				mob.ArmorHealMonster(-slow);
				other.GetComponent<MonsterDamaged>().StartCoroutine("TotemArmor", this.gameObject);
				break;
#endregion
#region 블러드 홀
			case "BloodHole":
				
				if(other.GetComponent<MonsterMove>() && !mob.type.Equals("boss"))
				{
					other.GetComponent<MonsterDamaged>().StartCoroutine("BlackHole", this.gameObject);
				}
				// Every monster entered, bosses included, gets delayed damage and a stun from a
				// coroutine on this object, which is lost if the object is destroyed within two
				// seconds.
				StartCoroutine("BloodHole", other.GetComponent<MonsterControl>() );
				break;
				#endregion
			#region 골리앗 스매시
			case "GoliathSmash":
				mob.hitBySkill(damage, mTag);
				// OnTriggerExit2D has no GoliathSmash case, so this armor drop is not restored
				// here.
				mob.ArmorHealMonster(-slow);
				break;
#endregion
			}
		}else if(other.CompareTag("Hero"))
		{
			// This local hides the mHero field for the rest of the branch.
			HeroControl mHero = other.GetComponent<HeroControl>();
			switch(skillName){
#region 토템 힐
			case "TotemHeal":

				mHero.StartCoroutine("TotemHeal", this.gameObject);
				
				break;
#endregion
#region 토템 아머
			case "TotemArmor":
				// Passing false skips the HUD text; the exit handler removes the same amount with
				// -slow.
				this.addHeroArmor(slow ,mHero, false);
				mHero.StartCoroutine("TotemArmor", this.gameObject);
				break;
			#endregion
			}
		}
	}
	

	
	/// <summary>
	/// Undoes what entry started for skills whose effect should last only while overlapping.
	/// </summary>
	void OnTriggerExit2D(Collider2D other)
	{
		if (other.CompareTag("Monster"))
		{
			MonsterDamaged mob = other.gameObject.GetComponent<MonsterDamaged>();
			switch(skillName){
			case "JhawkShot":
					mob.isJhawkShot = false;
					mob.StopCoroutine("JhawkShot");
				break;
				#region 대나무비
			case "BambooRain":
					mob.isBambooRain = false;
					mob.StopCoroutine("BambooRain");
					break;
				#endregion
#region 토템 힐
			case "TotemHeal":
					mob.StopCoroutine("TotemHeal");
					break;
				#endregion
#region 토템 아머
			case "TotemArmor":
					
					// Restores the armor that entry removed.
					other.GetComponent<MonsterControl>().ArmorHealMonster(slow);
					mob.StopCoroutine("TotemArmor");
				break;
				#endregion
#region 소드 포스
			case "SwordForce":
					mob.isSwordForce = false;
					mob.StopCoroutine("SwordForce");
					break;
				#endregion
			}
		}
		else if(other.CompareTag("Hero"))
		{
			HeroControl Hero = other.GetComponent<HeroControl>();
			switch(skillName){
#region 토템 힐
			case "TotemHeal":
				Hero.StopCoroutine("TotemHeal");
				break;
				#endregion
#region 토템 아머
			case "TotemArmor":
				this.addHeroArmor(-slow ,Hero, false);
				Hero.StopCoroutine("TotemArmor");
				break;
			#endregion
			}
		}
	}

#region 골드 스틸
	/// <summary>
	/// Waits one second so hits during that window can grow minatk, then pays that total and shows
	/// it as yellow text at the gold counter.
	/// </summary>
	IEnumerator GoldSteal()
	{
		yield return new WaitForSeconds(1f);
		GameController.instance.addGold(minatk);
		
		GameObject hudtextprefab = Resources.Load("HudTextUI") as GameObject;
		GameObject hudtext = Instantiate(hudtextprefab);
		hudtext.transform.SetParent(GameController.instance.myCanvs.MessagePanel);
		hudtext.transform.position = GameController.instance.myCanvs.goldMount.transform.position;
		
		string goldText = "+{0}";
		goldText = string.Format(goldText, minatk);
		hudtext.GetComponent<HudTextUI>().SetHudText(goldText, new Color(1f, 1f, 0f, 1f), 15);
	}
	#endregion

#region 대나무비
	/// <summary>
	/// Swaps animator layers 3 and 4 for the duration and triggers the skill animation and sound
	/// each second, (int)duration-1 times, so 5.7 gives 4 rounds before the layers are restored.
	/// </summary>
	IEnumerator BambooRain(){
		mHero.mAnimator.SetLayerWeight (3, 0f);
		mHero.mAnimator.SetLayerWeight (4, 1f);
		for (int i=0; i<(int)duration-1; i++) 
		{
			MakeEffect("Sound/HeroSkill/BambooRain", pos);
			mHero.mAnimator.SetTrigger("skill");
			yield return new WaitForSeconds(1f);
		}
		mHero.mAnimator.SetLayerWeight (3, 1f);
		mHero.mAnimator.SetLayerWeight (4, 0f);
	}
#endregion

#region 러닝 볼트
	/// <summary>
	/// Strikes (int)duration random monsters, one per second, rolling damage each time. With an
	/// empty list Random.Range(0, 0) returns 0, so the Count checks skip placement and damage while
	/// the bolt and sound are still created.
	/// </summary>
	IEnumerator LightningBolt(){
		
		for(int i=0; i<(int)duration ; i++){
			damage = Random.Range(minatk, maxatk);
			int monsterIdx = Random.Range(0, GameController.instance.monsterList.Count);
			if(monsterIdx >= 0){
				GameObject prefab = Resources.Load("HeroSkill/LightningBolt") as GameObject;
				GameObject bolt = Instantiate(prefab);
				if(monsterIdx < GameController.instance.monsterList.Count)
				bolt.transform.position = GameController.instance.monsterList[monsterIdx].transform.position;

				if(monsterIdx < GameController.instance.monsterList.Count)
					GameController.instance.monsterList[monsterIdx].hitBySkill(damage, mTag);
					
				MakeEffect("Sound/HeroSkill/LightningBolt", pos);
				Destroy(bolt, 2);
				yield return new WaitForSeconds(1f);
			}
		}
	}
	#endregion


#region 트리거 폭탄
	/// <summary>
	/// Polls every 0.1 s but advances the count by 0.15, so the fuse runs out after about two
	/// thirds of duration, 2 s for a duration of 3, unless a hit sets hitted sooner. Detonation
	/// waits 1.5 s for the animation, widens the collider to 1.2 so nearby monsters take hits, then
	/// destroys the object after one second.
	/// </summary>
	IEnumerator TriggerBoomb(){
		float count = 0;
		while(true){

			if(hitted || count >= duration)
			{

				
				this.GetComponent<Animator>().SetTrigger("boomb");
				yield return new WaitForSeconds(1.5f);
				this.GetComponent<CircleCollider2D>().radius = 1.2f;
				
				MakeEffect("Effect/TriggerBoomb", pos);
				MakeEffect("Sound/HeroSkill/TriggerBoomb", pos);
				Destroy(this.gameObject, 1f);
				yield break;
			}
			else{

				count += 0.15f;
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
#endregion

	#region 핵폭탄
	/// <summary>
	/// Enabling the collider is what lets the delayed blast damage monsters; the visual sits 1.5
	/// units above the target point.
	/// </summary>
	void NuclearBomb(){
		GetComponent<CircleCollider2D>().enabled = true;
		MakeEffect("Effect/NuclearBombEff", pos + new Vector3(0,1.5f,0));
		MakeEffect("Sound/HeroSkill/NuclearBombEff", pos);
	}
#endregion
	#region 메가 크러시
	/// <summary>
	/// Reverses every change Shoot made to the hero for MegaCrush, then enables the collider so
	/// stuns land.
	/// </summary>
	void MegaCrush(){

		mHero.mAnimator.SetBool("skill_idle", false);
		mHero.mAnimator.SetTrigger("skill");
		mHero.findEnemy.StartCoroutine ("FindTargetMonsterAttack");
		mHero.moveSpeedPercent += 100;
		GetComponent<CircleCollider2D>().enabled = true;
		MakeEffect("Sound/HeroSkill/MegaCrushEff", pos);
	}
	#endregion

#region 블러드 홀
	/// <summary>
	/// Two seconds after entry, damages and stuns the monster passed in from OnTriggerEnter2D.
	/// </summary>
	IEnumerator BloodHole(MonsterControl mob){

		yield return new WaitForSeconds(2f);
		mob.hitBySkill(damage, mTag);
		mob.GetComponent<MonsterDamaged>().StartCoroutine("StartStun", slow);
	}

	public void diableBloodHoleAnim(){
		mHero.mAnimator.SetBool("skill_idle", false);
	}
	#endregion

	#region 버프류
	/// <summary>
	/// The armor change always applies; HUD text appears only when hud is true and the low setting
	/// is off, and both callers pass false.
	/// </summary>
	void addHeroArmor(float armor, HeroControl hero, bool hud){
		
		hero.addArmor(armor);
		if(GameController.instance.islow)
			return;
		if(hud){
			
			GameObject prefab = Resources.Load("HudTextUI") as GameObject;
			GameObject hudtext = Instantiate(prefab, hero.transform.position, Quaternion.identity);
			hudtext.transform.SetParent(GameObject.Find("Canvas").GetComponent<Canvas>().transform);
			hudtext.GetComponent<HudTextUI>().setAnimationSpeed(0.2f);
			string armorText;
			if(armor > 0)
				armorText = string.Format("Armor +{0}", slow);
			else
				armorText = string.Format("Armor -{0}", slow);
				
				hudtext.GetComponent<HudTextUI>().SetHudText(armorText,new Color(100f / 255f, 100f / 255f, 100f / 255f, 255f / 255f), 10);
		}
		
		
	}
	#endregion

	#region 이펙트 생성
	/// <summary>
	/// Loads the prefab from Resources on every call and places the instance at the given point;
	/// used for visual and sound prefabs alike.
	/// </summary>
	public void MakeEffect(string path, Vector3 pos){
		GameObject prefab = Resources.Load(path) as GameObject;
		GameObject go = Instantiate(prefab);
		go.transform.position = pos;
	}
	#endregion

#region 블랙홀 떨림 효과
	/// <summary>
	/// Nudges the object by up to 0.001 on each axis every 0.1 s, a random walk that lasts until
	/// the object is destroyed.
	/// </summary>
	IEnumerator Vibe(){
		while(true){
			transform.position += new Vector3(Random.Range(-0.001f, 0.001f), 
				 				Random.Range(-0.001f, 0.001f), 0);
			yield return new WaitForSeconds(0.1f);
		}
	}
#endregion

#region 파티클  회전값 설정
	/// <summary>
	/// Vector3.Angle gives an unsigned 0 to 180 degrees from the right, and the sign comes from
	/// whether vec2 lies below vec1. With the hero at (0,0) and a target at (1,1) the difference is
	/// (-1,-1), giving -135.
	/// </summary>
	float AngleBetweenVector2(Vector3 vec1, Vector3 vec2){
		Vector2 diference = vec2 - vec1;
		float sign = (vec2.y < vec1.y)? -1.0f : 1.0f;
		return Vector3.Angle(Vector3.right, diference) * sign;
	}
	
	/// <summary>
	/// Uses the same folding as FireCanon, so the -135 example becomes -45 degrees before
	/// conversion to radians.
	/// </summary>
	void setParticleAngle(Vector3 tuchedPos){

		float angle = AngleBetweenVector2(tuchedPos, heroPos);
		if(angle < -90f) {
			float d = angle + 90f; 
			angle = -90f - d;
		} else if(angle > 90f) {
			float d = angle - 90f; 
			angle = 90f - d;
		}
		angle = angle*Mathf.PI/180;
		ParticleSystem.MainModule sh = gameObject.GetComponent<ParticleSystem>().main;
		sh.startRotation = angle;
	}
	#endregion
}
