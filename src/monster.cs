/*
 * Runs one dungeon enemy from setup to death. ini scales its HP and attack to
 * gameState.Instance.tempDungeonNum, builds the stats display, and subscribes to the "makeMove_en"
 * and "switchTarget" messages. Setting hp plays the hurt animation, sound and flash, and at zero
 * starts DestroySelf; attack is rebuilt by calcAtt whenever baseAttack, attackBuffs or
 * attackDebufs change. The status coroutines Stuned, Poisoned and Freeze tint the sprites and show
 * a step counter; they end when makeMove's per-turn decrements bring that counter to zero. Tiles
 * blocked around the monster are released when it dies, moves, is frozen or turns into a sheep.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using System;

/// <summary>
/// Type of monsterEvent; _monsterEvents starts whatever is subscribed as a coroutine.
/// </summary>
public delegate IEnumerator monsterDelegate();

/// <summary>
/// Most of its work goes through the singletons gameState.Instance, dungeonManager.use,
/// battleManager.use and guiController.use, so each instance assumes they already exist.
/// </summary>
public class monster : baseObject
{

    public enum WEAPONTYPE : int
    {
        melee,
        ranged
    }

    public enum MONSTERTYPE : int
    {
        live,
        undead,
        demon
    }

    public enum MONSTERNAME : int
    {
        none,
        black_knight,
        golemStone,
        zombieCow,
        sheep,
        boss,
        spirit
    }

    public enum ABILITIES : int
    {
        none,
        magicResistance
    }

    public enum TARGET : int
    {
        hero,
        shield
    }

    public enum SIDE : int
    {
        right,
        left
    }

    /// <summary>
    /// PlayAnim and PlayAnimInstant append the enum name to prefixID to get a clip name, so a
    /// prefixID P with _Attack plays the clip "P_Attack".
    /// </summary>
    public enum ANIMTYPE : int
    {
        _Idle,
        _Attack,
        _Hurt,
        _Parish
    }

    /// <summary>
    /// Read only by the isPerished setter: when the monster perishes with a value of 1 or less,
    /// dungeonManager.use.isOneShot is set.
    /// </summary>
    public int attemps;

    public GameObject descPic;
    public string descID;
    /// <summary>
    /// Index into gameState.Instance.monsterDescriptionCheck; while that entry is false,
    /// _monsterEvents asks for the description of descID and descPic.
    /// </summary>
    public int numDescID;
    public bool isDiscovered = false;

    private int _baseAttack;
    /// <summary>
    /// Each setter of the three attack inputs reruns calcAtt, which writes to aT. They must not be
    /// set before ini has found aT.
    /// </summary>
    public int baseAttack{
        get{return _baseAttack;}
        set{
            _baseAttack = value;
            calcAtt();
        }
    }

    private int _attackBuffs;
    public int attackBuffs{
        get{return _attackBuffs;}
        set{
            _attackBuffs = value;
            calcAtt();
        }
    }

    private int _attackDebufs;
    public int attackDebufs{
        get{return _attackDebufs;}
        set{
            _attackDebufs = value;
            calcAtt();
        }
    }

    public Transform selfTransform;

    public bool isAttacking       = false;
    public bool isArena           = false;
    public bool wasBoss           = false;

    public WEAPONTYPE weaponType;
    public ABILITIES abilities;
    public MONSTERNAME monsterName;
    public TARGET target       = TARGET.hero;
    public GameObject targetPrefab;

    public Vector3 temp_pos = new Vector3(0, 0, 0);

    public bool isBoss = false;
    public bool magicSoundBool;
    public bool heroInvisible = false;

    public bool isFreezed;

    public bool paralized;

    private int _freezeSteps;
    /// <summary>
    /// The clamp keeps the counter from going negative when makeMove decrements it every turn: 0
    /// minus 1 is stored as 0.
    /// </summary>
    public int freezeSteps{
        get{return _freezeSteps;}
        set{
            _freezeSteps = Mathf.Clamp(value, 0, 9999);
        }
    }

    private int _poisonSteps;
    /// <summary>
    /// Same clamp as freezeSteps. Poisoned waits for this counter to reach zero.
    /// </summary>
    public int poisonSteps{
        get{return _poisonSteps;}
        set{
            _poisonSteps = Mathf.Clamp(value, 0, 9999);
        }
    }

    public MONSTERTYPE mType;

    public int cellID;

    public bool isWeaken = false;

    public bool isAnimating;

    public tk2dTextMesh hpT;
    public tk2dTextMesh aT;

    public Transform mStats;

    public static monster use;
    public event monsterDelegate monsterEvent;

    public string prefixID;

    public string classAttackFxID;

    public bool hasKey = false;

    public string[] hitSoundIDS   = new string[2];

    public bool meleeAttacked     = false;

    /// <summary>
    /// Attack rolled in ini before armor, buffs and debuffs are applied; baseAttack starts from it
    /// and checkPlayerArmor resets attRate to it.
    /// </summary>
    public int cashedAT;

    /// <summary>
    /// Set once, when a zombie cow first drops to a third of cashedHP; while it is set, calcAtt
    /// doubles the computed attack.
    /// </summary>
    private bool isBerseker = false;

    /// <summary>
    /// HP right after ini, or as Polymorph sets it for a sheep. It is the base of the zombie cow's
    /// berserk threshold.
    /// </summary>
    public int cashedHP;

    public string[] attackSound   = new string[2];

    /// <summary>
    /// Every write is clamped to 1..99999 and shown on aT at once, so attack never drops below 1.
    /// Example: a computed value of -2 is stored and shown as 1.
    /// </summary>
    public int attRate
    {
        get{
            return _at;
        }
        set{
            _at = value;
            _at = Mathf.Clamp(value, 1, 99999);
            aT.text = _at.ToString();
            aT.Commit();
        }
    }

    public int baseHP;
    public int baseInitiative;

    public tk2dSprite hpSprite;

    protected int _hp;
    [SerializeField]
    protected int _at;
    public int hp
    {
        get{
            return _hp;
        }
        // The berserk check runs on the raw value before clamping. cashedHP / 3 is integer
        // division, so cashedHP 10 gives a threshold of 3, and a set to 3 or less doubles the
        // attack once.
        set{
            _hp = value;

            if(monsterName == MONSTERNAME.zombieCow)
                if(_hp <= Mathf.CeilToInt(cashedHP / 3) && !isBerseker){
                    Instantiate(res.fxs["fx_berseker"],new Vector3(transform.position.x,transform.position.y, -9),Quaternion.identity);
                    // Doubles the current attack through the attRate setter. Later calcAtt runs
                    // keep the doubling because isBerseker is now true.
                    attRate += attRate;
                    isBerseker = true;
                }
            
            // Overkill is clamped to 0, so hitAnimationHandle's hp == 0 test still holds after a
            // large hit.
            _hp = Mathf.Clamp(_hp, 0, 9999);
            if (_hp <= 0)
            {
                PlayAnim(ANIMTYPE._Hurt);


                          
                // Range with int arguments excludes the upper bound, so the index stays between 0
                // and Length - 1.
                if(magicSoundBool) gameState.Instance.StartCoroutine(soundManager.Instance.playSound(res.music[hitSoundIDS[UnityEngine.Random.Range(0, hitSoundIDS.Length)]]));
                StartCoroutine(_splash());
                // DestroySelf returns at once if isPerished is already set, so further sets at
                // zero do not repeat the death sequence.
                StartCoroutine(DestroySelf());
                
            }
            else
            {
                PlayAnim(ANIMTYPE._Hurt);

                if(magicSoundBool) gameState.Instance.StartCoroutine(soundManager.Instance.playSound(res.music[hitSoundIDS[UnityEngine.Random.Range(0, hitSoundIDS.Length)]]));
                StartCoroutine(_splash());

                // hpT is only assigned in ini, so HP set before ini skips the text update.
                if (hpT != null)
                {
                    hpT.text = _hp + "";
                    hpT.Commit();
                }
            }
        }
    }

    /// <summary>
    /// mStats is detached before the scale flip and reattached after it. Unity keeps world
    /// transforms when parenting changes, so the stats panel is not mirrored along with the body.
    /// </summary>
    public void turn(SIDE _side){
        if(_side == SIDE.right){
            mStats.parent = null;
            transform.localScale = new Vector3(1,1,-40.5f);
            mStats.parent = transform;
        }
        else if(_side == SIDE.left){
            mStats.parent = null;
            transform.localScale          = new Vector3(-1,1,-40.5f);
            mStats.parent = transform;
        }
    }

    public List<monster> blockingMonsters = new List<monster>();

    /// <summary>
    /// Flashes every monster in blockingMonsters, running the coroutines on dungeonManager.use
    /// rather than on those monsters.
    /// </summary>
    public void checkBlockingMonsters(){

        if(blockingMonsters == null) return;
        foreach(monster m in blockingMonsters){
            dungeonManager.use.StartCoroutine(m._splash());
        }
    }

    /// <summary>
    /// The event coroutine must exist: ini subscribes nullEvent, and without it monsterEvent is
    /// null. Spike and assassin damage come next and can already start the death sequence; then the
    /// first-sight description, the subclass hook monsterActions, and a fresh calcAtt.
    /// </summary>
    public virtual void _monsterEvents(){
        StartCoroutine(monsterEvent());

        // SPIKES ROUTINE
        GetSpikeDamage();
        GetAssassinDurtyPunch();

        if(!gameState.Instance.monsterDescriptionCheck[numDescID]){
            gameState.Instance.showDescription(numDescID, descID, descPic);
        }
        monsterActions();
        calcAtt();
    }


    /// <summary>
    /// Sets attRate to cashedAT minus the armor summed from filled armor cells in the action bar.
    /// With no armor it returns before touching attRate or the colour.
    /// </summary>
    private void checkPlayerArmor(){
        int armor = 0;
        foreach(InventoryCell _cell in gameState.Instance.actionBarCells){
            if(_cell.state == InventoryCell.STATE.filled &&
               _cell._item.type == item_loot.TYPE.armor_type){
                armor += _cell._item.damageValue;
            }
        }
        if(armor == 0) return;


        attRate = cashedAT;
        attRate -= armor;

        guiController.use.createLootInfo(armor, "swords", selfTransform.position, "- ");
        aT.color = new Color(1f,0.28235295f,0f,1f);
        aT.Commit();
    }

    /// <summary>
    /// Attack is rebuilt from baseAttack, minus the armor summed from the action bar, plus buffs,
    /// minus debuffs. Example: base 10, armor 3, buffs 2, debuffs 1 gives 8. attRate then clamps
    /// the result to at least 1, and a berserk zombie cow keeps it doubled.
    /// </summary>
    public void calcAtt(){

        int armor = 0;
        
        foreach(InventoryCell _cell in gameState.Instance.actionBarCells){
            if(_cell.state == InventoryCell.STATE.filled &&
               _cell._item.type == item_loot.TYPE.armor_type){
                armor += _cell._item.damageValue;
            }
        }


        // The colour resets to white and each later branch overwrites it, so buffs (green) win
        // over debuffs or armor (orange) when both are present.
        aT.color = new Color(1,1,1,1);
        
        if(armor != 0){
            // The floating "- armor" info appears only when parentTile is opened; the tint is
            // applied either way.
            if(parentTile.opened) guiController.use.createLootInfo(armor, "swords", selfTransform.position, "- ");
            aT.color = new Color(1f,0.28235295f,0f,1f);
        }
        
        if(attackDebufs != 0){
            if(parentTile.opened) guiController.use.createLootInfo(attackDebufs, "swords", selfTransform.position, "- ");
            aT.color = new Color(1f,0.28235295f,0f,1f);
        }
        
        if(attackBuffs != 0){
            if(parentTile.opened) guiController.use.createLootInfo(attackBuffs, "swords", selfTransform.position, "+ ");
            aT.color = new Color(0.2352941f,1f,0f,1f);
        }

        aT.Commit();

        // Worked example with the clamp: base 2, armor 5, no buffs gives -3, which the setter
        // stores as 1; a berserk monster then gets 1 + 1 = 2.
        attRate = baseAttack - armor + attackBuffs - attackDebufs;
        if(isBerseker) attRate += attRate;
    }

    public virtual void monsterActions(){}

    // Asassin perk that inflict stun
    public void GetAssassinDurtyPunch(){

        if(gameState.Instance.heroType != gameState.HEROTYPE_ENUM.assassin) return;

        System.Random rnd = new System.Random();
        int percent = rnd.Next(0, 100);
        
        // rnd.Next(0, 100) returns 0 to 99 and the test is <, so a chance of N stuns N times in 100.
        if(percent < gameState.Instance.playerHero.skills[gameState.Instance.hScript.skill3ID].chance){
            StartCoroutine(Stuned(1));
        }

        int dmg = 0;
        
        // Takes a percentage of current HP, rounded up, and applies it whether or not the stun
        // happened. HP 40 with a skill value of 25 gives 10 damage.
        dmg = Mathf.CeilToInt(hp * (gameState.Instance.playerHero.skills[gameState.Instance.hScript.skill3ID].val * 0.01f));
        
        hp -= dmg;
        
        StartCoroutine(gameState.Instance.hScript.PlayAnim(hero.ANIMTYPE._Attack));
        StartCoroutine(dungeonManager.use.performFx(new Vector3(transform.position.x, transform.position.y -15, -8),
                                                    "spell&attack_anims",
                                                    "melee_attack1_fx",
                                                    0.1f));
        StartCoroutine(soundManager.Instance.playSound(res.music[attackSound[UnityEngine.Random.Range(0, attackSound.Length)]]));
        battleManager.use.StartCoroutine(guiController.use.showDamage(new Vector3(transform.position.x, transform.position.y - 40, transform.position.z), dmg));
    }

    // find and process player equiped spikes loot.
    public void GetSpikeDamage(){

        // Without an equipped spikes item nothing happens and no hit effect plays.
        item_loot _item = guiController.use.returnItemIfExitst(item_loot.TYPE.spikes_type);
        
        if(_item == null) return;
        
        int _dmg = 0;

        // Item damage plus 0.35 per dungeon level, rounded down. A damageValue of 3 in dungeon 10
        // gives 3 + 3 = 6.
        _dmg += _item.damageValue + Mathf.FloorToInt(gameState.Instance.tempDungeonNum * 0.35f);

        hp -= _dmg;

        StartCoroutine(dungeonManager.use.performFx(new Vector3(transform.position.x, transform.position.y - 15, -8),
                                                    "spell&attack_anims",
                                                    "melee_attack1_fx",
                                                    0.1f));
        StartCoroutine(soundManager.Instance.playSound(res.music[attackSound[UnityEngine.Random.Range(0, attackSound.Length)]]));
        battleManager.use.StartCoroutine(guiController.use.showDamage(new Vector3(transform.position.x, transform.position.y - 40, transform.position.z), _dmg));

    }

    /// <summary>
    /// Yields once and ends. ini subscribes it so that monsterEvent always has a handler.
    /// </summary>
    public virtual IEnumerator nullEvent(){
        yield return 0;
    }

    public override void Awake()
    {
        // Cached early so selfTransform works before ini, which caches it again.
        selfTransform = transform;
    }

    public virtual void Start()
    {
        // Collects the body sprites that blink and the status tints recolour.
        AddSprites(gameObject);
        magicSoundBool = true;

        // Hurt and attack clips run at four times speed; hitAnimationHandle and
        // attackAnimationHandle wait a quarter of the clip length to match.
        animation[prefixID+"_Hurt"].speed = 4;
        animation[prefixID+"_Attack"].speed = 4;
    }

    /// <summary>
    /// Called through the "makeMove_en" message. A destroyed Unity object compares equal to null,
    /// so a destroyed monster that is still subscribed returns here.
    /// </summary>
    public virtual void makeMove()
    {
        if(this == null) return;

        // These decrements are what end the waiting loops in Stuned, Freeze and Poisoned.
        freezeSteps--;
        poisonSteps--;

        if(poisoned){
            // Poison deals 1 plus 0.3 per dungeon level, rounded down; dungeon 10 gives 1 + 3 = 4.
            int dmg = 1 + Mathf.FloorToInt(0.3f * gameState.Instance.tempDungeonNum);
            
            hp -= dmg;
            gameState.Instance.StartCoroutine(guiController.use.showDamage(transform.position, dmg));
        }
    }

    protected bool isBlinking;

    /// <summary>
    /// Tints every body sprite and holds the tint for t seconds, but does not restore it; a second
    /// call with blinkColor does that. A call made while one is running is dropped.
    /// </summary>
    protected System.Collections.IEnumerator blink(Color col, float t)
    {
        if (isBlinking) { yield break; }

        isBlinking = true;
        for (int i = 0; i < mobSprites.Count; i++)
        {
            mobSprites[i].color = col;
        }

        yield return new WaitForSeconds(t);

        isBlinking = false;
    }

    /// <summary>
    /// Resting tint restored after each flash. The status coroutines set it to their own tint and
    /// put it back when they end.
    /// </summary>
    protected Color blinkColor = new Color(0, 0, 0, 1);

    /// <summary>
    /// Tiles this monster blocks. Every path that frees the monster calls deblockedFunc on each of
    /// them.
    /// </summary>
    public List<cellTile> blockedArea = new List<cellTile>();

    public List<tk2dBaseSprite> mobSprites = new List<tk2dBaseSprite>();

    /// <summary>
    /// DestroySelf waits while this is true so the flash finishes before the object is destroyed.
    /// </summary>
    public bool splashing = false;

    /// <summary>
    /// Marker objects for the blocked tiles, scaled to nothing and destroyed through tween.use when
    /// the block is lifted.
    /// </summary>
    public List<GameObject> markPrefabs = new List<GameObject>();

    /// <summary>
    /// Coroutines started in a loop run up to their first yield at once, so only the first blink in
    /// each loop changes colour; the rest find isBlinking set and stop.
    /// </summary>
    public IEnumerator _splash()
    {
        if (this == null) { yield break; }
        if (gameObject == null) { yield break; }

        splashing = true; 
        for (int j = 0; j < mobSprites.Count; j++)
        {
            StartCoroutine(blink(new Color(0.7f, 0.7f, 0.7f, 1), 0.1f));
        }
        yield return new WaitForSeconds(0.1f);
        for (int j = 0; j < mobSprites.Count; j++)
        {
            StartCoroutine(blink(blinkColor, 0.1f));
        }
        yield return new WaitForSeconds(0.12f);
        splashing = false;
    }

    public bool poisoned;

    private void AddSprites(GameObject g)
    {
        // Walks the hierarchy depth first. The "shadow" and "enemyStats" children and everything
        // under them are skipped, so the shadow and the stats panel keep their own colours.
        foreach (Transform t in g.transform) {
            if(t.gameObject.name != "shadow" && t.gameObject.name != "enemyStats"){
                if (t.gameObject.GetComponent<tk2dBaseSprite>())
                {
                    mobSprites.Add(t.gameObject.GetComponent<tk2dBaseSprite>());
                }

                AddSprites(t.gameObject);
            }
        }
    }

    /// <summary>
    /// Puts the shadow one unit in front of the tile at cellID in z. Without a child named "shadow"
    /// it does nothing.
    /// </summary>
    public void ShadowHandler(int cellID)
    {

        if (!transform.Find("shadow")) return;

        Transform shadow = transform.Find("shadow").transform;
        shadow.position = new Vector3(shadow.position.x, shadow.position.y, dungeonManager.use.TileList[cellID].selfObject.transform.position.z - 1);
    }

    private bool _isPerished = false;

    /// <summary>
    /// Must run right after the monster is placed: it creates the stats display that hp, attRate
    /// and calcAtt write to, subscribes the message handlers, and rolls HP and attack.
    /// </summary>
    public void ini(int cellID)
    {
        monsterEvent += nullEvent;

        GameObject stats = Instantiate(dungeonGenerator.use.enemyStatsPrefab, new Vector3(0,0,0) , Quaternion.identity) as GameObject;
        // The name matters: the Find paths below and AddSprites' exclusion both depend on
        // "enemyStats".
        stats.name = "enemyStats";
        stats.transform.parent = this.gameObject.transform;
        stats.transform.localPosition = new Vector3(33,-28, 0);
        // The local offset is applied first, then only the world z is replaced with -8.
        stats.transform.position = new Vector3(stats.transform.position.x, stats.transform.position.y, -8);
        hpSprite = stats.GetComponent<tk2dSprite>();
        hpT = transform.Find("enemyStats/hText").GetComponent<tk2dTextMesh>();
        aT = transform.Find("enemyStats/attack").GetComponent<tk2dTextMesh>();

        mStats = stats.transform;

        // ADD ALL LISTENERS //
        Messenger.AddListener("makeMove_en", makeMove);
        Messenger.AddListener<TARGET,GameObject>("switchTarget", switchTarget);
        ///////////////////////

        Vector2 hpPower = new Vector2(0.75f, 1.5f);
        Vector2 attackPower = new Vector2(0.75f, 1.1f);

        // SET MONSTERS POWER
        if (gameState.Instance.tempDungeonNum < 5)
        {
            hpPower = new Vector2(0.75f, 1.2f);
            attackPower = new Vector2(0.75f, 1.1f);
        }
        else if (gameState.Instance.tempDungeonNum < 10)
        {
            hpPower = new Vector2(1f, 2f);
            attackPower = new Vector2(1f, 1.3f);
        }
        else if (gameState.Instance.tempDungeonNum < 20)
        {
            hpPower = new Vector2(1.1f, 2.5f);
            attackPower = new Vector2(1f, 2f);
        }
        else if (gameState.Instance.tempDungeonNum < 40)
        {
            hpPower = new Vector2(1.5f, 3f);
            attackPower = new Vector2(1.2f, 2.5f);
        }
        else if (gameState.Instance.tempDungeonNum < 70)
        {
            hpPower = new Vector2(3f, 3.5f);
            attackPower = new Vector2(1.5f, 3f);
        }
        else if (gameState.Instance.tempDungeonNum < 100)
        {
            hpPower = new Vector2(3f, 4f);
            attackPower = new Vector2(2f, 3.5f);
        }
        else if (gameState.Instance.tempDungeonNum < 130)
        {
            hpPower = new Vector2(4f, 6f);
            attackPower = new Vector2(2.5f, 4f);
        }
        else if (gameState.Instance.tempDungeonNum >= 130)
        {
            hpPower = new Vector2(5f, 7.5f);
            attackPower = new Vector2(3f, 5f);
        }

        gameObject.tag = "enemy";
        // The static use ends up pointing at the monster that ran ini most recently.
        use = this;
        this.cellID = cellID;

        // SET HP AND AT
        if (!isBoss)
        {
            // Example: baseHP 10 in dungeon 8 gives 14. The tier below 10 then draws from
            // Range(14, 28), which with int bounds yields 14 to 27.
            int hp = Mathf.FloorToInt(baseHP + gameState.Instance.tempDungeonNum * 0.5f);
            
            hp =  UnityEngine.Random.Range(Mathf.CeilToInt(hp * hpPower.x), Mathf.FloorToInt(hp * hpPower.y));
            this.hp = hp;
            cashedHP = this.hp;

            // The serialized _at is the base. _at 3 in dungeon 8 gives 3, then a float draw in
            // 3..3.9 rounded up, so 3 or 4.
            int at = Mathf.FloorToInt(_at + gameState.Instance.tempDungeonNum * 0.1f);

            at = Mathf.CeilToInt(UnityEngine.Random.Range(at * attackPower.x, at * attackPower.y));

            // Written to the field directly, so no clamp or display update happens here;
            // baseAttack below handles both.
            _at = at;
        }
        else
        {
            // Bosses ignore baseHP and the tiers: dungeon 12 gives 120 HP.
            this.hp = 10 * gameState.Instance.tempDungeonNum;

            cashedHP = this.hp;

            // Bosses add 2 plus a tenth of the dungeon number, rounded down, to the serialized
            // attack: dungeon 12 adds 3.
            _at += Mathf.FloorToInt(2 + gameState.Instance.tempDungeonNum * 0.1f);
        }

        cashedAT = _at;

        // The baseAttack setter runs calcAtt, so the attRate shown next already includes armor and
        // buffs.
        baseAttack = cashedAT;

        
        aT.text = attRate.ToString();
        aT.Commit();

        temp_pos = transform.position;

        selfTransform = transform;
    }

    /// <summary>
    /// Replaces the monster with a sheep on the same tile that has half its HP and attack (at least
    /// 1) and carries over its key and boss status.
    /// </summary>
    public void Polymorph()
    {
        GameObject sheepPrefab = res.enemies["sheep"];

        dungeonManager.use.poofEffectPool.Spawn(new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -8), Quaternion.identity);
        
        // Depth is 50 plus twice the row, the same formula ChangePosition uses, so lower rows sort
        // consistently.
        GameObject sheepObject = Instantiate(sheepPrefab, new Vector3(transform.position.x, transform.position.y, 50 + parentTile.row * 2), Quaternion.identity) as GameObject;

        sheepObject.GetComponent<baseObject>().parentTile = parentTile;
        sheepObject.name = "mMan_ " + parentTile.id;

        monster sheep = sheepObject.GetComponent<monster>();

        // ini rolls its own HP and attack, so it must run before the sheep's values are
        // overwritten below.
        sheep.ini(parentTile.id);
        // The old entry is removed first so the tile id then maps to the sheep.
        dungeonManager.use.activeMobs.Remove(parentTile.id);

        dungeonManager.use.activeMobs.Add(parentTile.id, sheep);
        sheep.parentTile = parentTile;
        sheep.parentTile._contains = cellTile.CONTAINS.monster;
        sheep.parentTile.filled = true;
        sheep.parentTile.container = sheepObject;
        sheep.parentTile.bsObjScript = sheepObject.GetComponent<baseObject>();
        // Integer division rounds down before CeilToInt: a 7-HP monster gives 3.
        sheep.cashedHP = Mathf.CeilToInt(hp / 2);

        // The clamp to at least 1 keeps a 1-HP monster from becoming a 0-HP sheep, which the hp
        // setter would kill at once.
        sheep.hp = Mathf.CeilToInt(Mathf.Clamp(hp / 2, 1, 9999));

        sheep.hasKey = hasKey;

        sheep.monsterName = MONSTERNAME.sheep;

        if(monsterName == MONSTERNAME.boss) sheep.wasBoss = true;

        foreach (cellTile _c in blockedArea)
        {
            _c.deblockedFunc();
        }

        for (int i = 0; i < markPrefabs.Count; i++ )
            gameState.Instance.StartCoroutine(tween.use.ScaleObject(markPrefabs[i], 0, 0.1f, tween.OBJSTATE.Destroy));


        sheep.ShadowHandler(sheep.parentTile.id);
        sheep.parentTile.canPass = false;
        sheep._monsterEvents();
        // Overrides the attack calcAtt wrote inside _monsterEvents, until one of the attack inputs
        // changes again.
        sheep.attRate = Mathf.CeilToInt(Mathf.Clamp(attRate / 2, 1, 9999));
        // The sheep stands on an opened tile, so it takes taps at once.
        sheep.StartCoroutine(sheep.coClick());
        // Destroyed last because hp, attRate, hasKey and the blocking lists above are read from
        // this object.
        Destroy(gameObject);
    }

    /// <summary>
    /// Moves the monster to cell: frees the old tile and its blocks, moves occupancy and the
    /// activeMobs entry, then blocks around the new tile.
    /// </summary>
    public void ChangePosition(cellTile cell)
    {
        playerManager.use.openTilesList.Add(parentTile);
        foreach (cellTile _c in blockedArea)
        {
            _c.deblockedFunc();
        }
        for (int i = 0; i < markPrefabs.Count; i++)
            gameState.Instance.StartCoroutine(tween.use.ScaleObject(markPrefabs[i], 0, 0.1f, tween.OBJSTATE.Destroy));
        markPrefabs.Clear();
        parentTile.openedFromAmbush = true;
        parentTile.passibleHandlerArcherException();

        Vector3 cellPos = cell.selfObject.transform.position;

        gameObject.transform.position = new Vector3(cellPos.x, cellPos.y, 50 + cell.row * 2);

        parentTile._contains = cellTile.CONTAINS.nothing;
        parentTile.container = null;
        parentTile.bsObjScript = null;
        parentTile.filled = false;
        cell.filled = true;

        cell._contains = cellTile.CONTAINS.monster;
        cell.bsObjScript = GetComponent<baseObject>();

        // Runs before parentTile is reassigned, so the old id is the one removed.
        dungeonManager.use.activeMobs.Remove(parentTile.id);
        dungeonManager.use.activeMobs.Add(cell.id, this);



        cellID = cell.id;
        gameObject.name = "mMan_ " + cellID;
        parentTile = cell;
        parentTile.container = this.gameObject;

        parentTile.monsterBlock();
        temp_pos = transform.position;
    }

    /// <summary>
    /// Ignored if already stunned or frozen. It adds _amount turns to freezeSteps, shows them in a
    /// counter, and polls every frame until makeMove counts them down, the hero perishes, or the
    /// monster dies. Unlike Freeze, it leaves the blocked tiles in place.
    /// </summary>
    public System.Collections.IEnumerator Stuned(int _amount){

        if(isFreezed) yield break;

        gameState.Instance.StartCoroutine(guiController.use.showTextSplash(transform.position, "stunned!"));
        paralized = true;
        isFreezed = true;
        foreach(tk2dBaseSprite spr in mobSprites){
            spr.color = new Color(160 / 255f, 0, 0, 1);
        }

        blinkColor = new Color(160 / 255f, 0, 0, 1);

        // Stopping the animation freezes the pose; isFreezed also makes PlayAnim and Attack return
        // early.
        animation.Stop();
        freezeSteps += _amount;

        GameObject textObj = Instantiate(dungeonManager.use.textPrefab, new Vector3(this.gameObject.transform.position.x - 25, this.gameObject.transform.position.y + 25, 1), Quaternion.identity) as GameObject;
        textObj.layer = dungeonManager.guiLayerId;
        tk2dTextMesh txt = textObj.GetComponent<tk2dTextMesh>();
        txt.scale = new Vector3(0.8f, 0.8f, 0.8f);

        textObj.transform.parent = transform;

        // An early exit removes only the counter; the tint and flags stay as they are.
        while(freezeSteps > 0){
            if(gameState.Instance.hScript.perished){
                Destroy(textObj);
                yield break;
            }
            if(hp <= 0 && isPerished){
                Destroy(textObj);
                yield break;
            }

            txt.text = _freezeSteps.ToString();
            txt.Commit();
            yield return 0;
        }

        if(this != null){
            
            txt.text = _freezeSteps.ToString();
            txt.Commit();

            // Shakes before play resumes; the 0.15-second pause keeps the monster paralized
            // briefly after that.
            yield return StartCoroutine(shake());

            Destroy(textObj);
            if (this != null)
                animation.Play();

            yield return new WaitForSeconds(0.15f);

            paralized = false;
            isFreezed = false;
        }
            

        foreach (tk2dBaseSprite spr in mobSprites)
        {
            spr.color = new Color(0, 0, 0, 1);
        }

        blinkColor = new Color(0, 0, 0, 1);
    }

    /// <summary>
    /// Starting poison zeroes freezeSteps, which ends a running freeze or stun loop. poisonSteps is
    /// not set here, so it must already be above zero or the effect ends at once.
    /// </summary>
    public System.Collections.IEnumerator Poisoned()
    {

        if (isFreezed) freezeSteps = 0;

        if (poisoned) yield break;

        poisoned = true;
        foreach (tk2dBaseSprite spr in mobSprites)
        {
            spr.color = new Color(0, 120 / 255f, 0, 1);
        }

        blinkColor = new Color(0, 120 / 255f, 0, 1);

        GameObject textObj = Instantiate(dungeonManager.use.textPrefab, new Vector3(this.gameObject.transform.position.x - 25, this.gameObject.transform.position.y + 25, -8), Quaternion.identity) as GameObject;
        textObj.layer = dungeonManager.guiLayerId;
        tk2dTextMesh txt = textObj.GetComponent<tk2dTextMesh>();
        txt.scale = new Vector3(0.8f, 0.8f, 0.8f);

        textObj.transform.parent = transform;

        // While poisoned is set, makeMove deals poison damage each turn.
        while (poisonSteps > 0)
        {
            if (gameState.Instance.hScript.perished)
            {
                Destroy(textObj);
                yield break;
            }
            if (hp <= 0 && isPerished)
            {
                Destroy(textObj);
                yield break;
            }

            txt.text = _poisonSteps.ToString();
            txt.Commit();
            yield return 0;
        }

        if (this != null)
        {
            txt.text = _poisonSteps.ToString();
            txt.Commit();

            Destroy(textObj);
            if (this != null)
                yield return new WaitForSeconds(0.15f);
            

            poisoned = false;
        }


        foreach (tk2dBaseSprite spr in mobSprites)
        {
            spr.color = new Color(0, 0, 0, 1);
        }

        blinkColor = new Color(0, 0, 0, 1);
    }

    /// <summary>
    /// Starting a freeze zeroes poisonSteps, ending any poison. freezeSteps is not added here, so
    /// the caller must set it. The frozen monster also releases its blocked tiles, and
    /// dungeonManager.use.checkMobs is told about it.
    /// </summary>
    public System.Collections.IEnumerator Freeze(){

        if (poisoned) poisonSteps = 0;

        if(isFreezed) yield break;


        paralized = true;
        isFreezed = true;
        foreach(tk2dBaseSprite spr in mobSprites){
            spr.color = new Color(0, 60 / 255f, 170 / 255f, 1);
        }

        blinkColor = new Color(0, 60 / 255f, 170 / 255f, 1);

        animation.Stop();

        foreach (cellTile _c in blockedArea)
        {
            _c.deblockedFunc();
        }
        for (int i = 0; i < markPrefabs.Count; i++ )
            dungeonManager.use.StartCoroutine(tween.use.ScaleObject(markPrefabs[i], 0, 0.1f, tween.OBJSTATE.Destroy));

        markPrefabs.Clear();

        dungeonManager.use.checkMobs(this);

        GameObject textObj = Instantiate(dungeonManager.use.textPrefab, new Vector3(this.gameObject.transform.position.x - 25, this.gameObject.transform.position.y + 25, -8), Quaternion.identity) as GameObject;
        textObj.layer = dungeonManager.guiLayerId;
        textObj.transform.parent = transform;
        tk2dTextMesh txt = textObj.GetComponent<tk2dTextMesh>();
        txt.scale = new Vector3(0.8f, 0.8f, 0.8f);

        while(freezeSteps > 0){ 
            if(gameState.Instance.hScript.perished){
                Destroy(textObj);
                yield break;
            }
            if(hp <= 0 && isPerished){
                Destroy(textObj);
                yield break;
            }

            txt.text = _freezeSteps.ToString();
            txt.Commit();
            yield return 0;
        }

        if(this != null){
            
            txt.text = _freezeSteps.ToString();
            txt.Commit();
            yield return StartCoroutine(shake());

            Destroy(textObj);
            
            if (this != null)
                animation.Play();

            // Blocking around the tile is restored after the thaw.
            parentTile.monsterBlock();
            yield return new WaitForSeconds(0.15f);

            paralized = false;
            isFreezed = false;
        }

        foreach (tk2dBaseSprite spr in mobSprites)
        {
            spr.color = new Color(0, 0, 0, 1);
        }

        blinkColor = new Color(0, 0, 0, 1);
    }

    /// <summary>
    /// Jitters the monster by up to 10 units on x and y for 8 frames, then puts it back at its
    /// starting position.
    /// </summary>
    public System.Collections.IEnumerator shake(){
        int steps = 8;

        Transform tr = transform;
        Vector3 pos = tr.position;

        while(steps > 0){
            tr.position = new Vector3(pos.x + UnityEngine.Random.Range(-10, 11), pos.y + UnityEngine.Random.Range(-10, 11), pos.z); 

            yield return 0;
            steps--;
        }

        tr.position = pos;
    }

    public void PlayAnim(ANIMTYPE animType)
    {
        if(isFreezed) return;

        // Idle is stopped so the requested clip starts now; queuing idle afterwards returns the
        // monster to idle when that clip ends.
        if (animation.IsPlaying(prefixID + "_Idle"))
        {
            gameObject.animation.Stop();
        }
        gameObject.animation.Play(prefixID + animType);
        gameObject.animation.PlayQueued(prefixID + "_Idle");
    }

    /// <summary>
    /// Plays the clip with nothing queued after it.
    /// </summary>
    public void PlayAnimInstant(ANIMTYPE animType)
    {
        if(isFreezed) return;

        gameObject.animation.Stop();
        gameObject.animation.Play(prefixID + animType);
    }

    /// <summary>
    /// Handler for the "switchTarget" message; Attack reads target and targetPrefab.
    /// </summary>
    public void switchTarget(TARGET target, GameObject o)
    {
        this.target = target;
        targetPrefab = o;
    }

    /// <summary>
    /// Treats the shield item's damageValue as a block chance in percent. The roll covers 0 to 100,
    /// so a value of 30 blocks on 31 of 101 rolls and returns 0 damage.
    /// </summary>
    public int checkPlayerShield(int val){

        item_loot _item = guiController.use.returnItemIfExitst(item_loot.TYPE.shield_type);
        
        if(_item == null) return val;

        float itemChance = _item.damageValue;
        float playerTryToBlock = UnityEngine.Random.Range(0, 101);


        if(itemChance < playerTryToBlock) return val;

        gameState.Instance.StartCoroutine(guiController.use.showTextSplash(gameState.Instance.hScript.selfTransform.position, "Blocked"));
        
        Instantiate(res.fxs["holyShield"],
            new Vector3(gameState.Instance.hScript.selfTransform.position.x, gameState.Instance.hScript.selfTransform.transform.position.y, -9),
            Quaternion.identity);

        return 0;
    }

    // check class perk, player has a chance to dodge
    protected bool checkAssassinDodge(){
        // percent covers 0 to 99, so a chance of N dodges N times in 100.
        if(gameState.Instance.heroType != gameState.HEROTYPE_ENUM.assassin) return false;

        System.Random rnd = new System.Random();
        int percent = rnd.Next(0, 100);

        if(percent >= gameState.Instance.playerHero.skills[gameState.Instance.hScript.skill1ID].chance) return false;

        gameState.Instance.StartCoroutine(gameState.Instance.hScript.PlayAnim(hero.ANIMTYPE._Hurt));
        gameState.Instance.StartCoroutine(guiController.use.showTextSplash(gameState.Instance.hScript.selfTransform.position, "Dodged"));

        return true;
    }

    /// <summary>
    /// Skipped while frozen or already attacking. At the hero or in the arena, a dodge ends the
    /// attack with no damage or effects; otherwise the damage is adjusted, clamped and checked
    /// against the shield, then taken from heartAmount. Against a spirit shield, one life is lost
    /// whatever the damage.
    /// </summary>
    public virtual IEnumerator Attack()
    {

        if(isFreezed) yield break;

        if (isAttacking) yield break;

        isAttacking = true;

        hero playerHero = gameState.Instance.hScript;
        Vector3 pPos = playerHero.selfTransform.position;

        int damage = attRate;

        PlayAnim(ANIMTYPE._Attack);

        if(target == TARGET.hero || isArena){

            if(checkAssassinDodge()) yield break;

            damage = Mathf.Clamp(battleManager.use.calculateDamageToHero(damage), 0, 9999);
            
            // block hero attack by shield if exist
            damage = checkPlayerShield(damage);

            dungeonManager.use.heartAmount -= damage;
        }
        else if(target == TARGET.shield && !isArena){
                
            spirit_shield shield = targetPrefab.GetComponent<spirit_shield>();
            pPos = shield.transform.position;

            shield.lives--;
            Instantiate(res.fxs["holyShield"],
                    new Vector3(pPos.x, pPos.y, -9),
                    Quaternion.identity);
        }


        gameState.Instance.StartCoroutine(dungeonManager.use.performFx(new Vector3(pPos.x, pPos.y - 15, -8),
            "spell&attack_anims",
            classAttackFxID,
            0.1f));

        gameState.Instance.StartCoroutine(soundManager.Instance.playSound(res.music[attackSound[UnityEngine.Random.Range(0, attackSound.Length)]]));

        // The number shown comes from a further calculateDamageToHero pass over the damage as it
        // stands here.
        damage = battleManager.use.calculateDamageToHero(damage);

        battleManager.use.StartCoroutine(guiController.use.showDamage(new Vector3(pPos.x, pPos.y - 40, pPos.z), damage));

        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Frees only the first chest tile found. It relies on markPrefabs holding that tile's mark at
    /// the same index as blockedArea.
    /// </summary>
    public void CHECKEXEPTION_CHEST()
    {
        int i = 0;
        foreach (cellTile _ce in blockedArea)
        {
            if (_ce._contains == cellTile.CONTAINS.chest)
            {
                _ce.deblockedFunc();
                dungeonManager.use.StartCoroutine(tween.use.ScaleObject(markPrefabs[i], 0, 0.1f, tween.OBJSTATE.Destroy));
                markPrefabs.RemoveAt(i);
                break;
            }
            i++;
        }
    }

    /// <summary>
    /// Waits one frame, then passes the monster to battleManager unless an attack is running, a
    /// rune is in use, or the monster has perished.
    /// </summary>
    public override IEnumerator clicked()
    {
        yield return 0;
        if (battleManager.use.isAttack) yield break;
        monster selfScript = this;

        if (selfScript != null && !runes.use.isUsingRune && !isPerished)
            battleManager.use.StartCoroutine(battleManager.use.attackPerform(selfScript));
    }

    public virtual IEnumerator hitAnimationHandle()
    {
        isAnimating = true;
        gameObject.animation[prefixID + "_Hurt"].speed = 4;
        gameObject.animation.CrossFade(prefixID + "_Hurt");
        if(magicSoundBool) gameState.Instance.StartCoroutine(soundManager.Instance.playSound(res.music[hitSoundIDS[UnityEngine.Random.Range(0, hitSoundIDS.Length)]]));
        // The grey flash is awaited before the restoring flash starts, so the two do not overlap.
        yield return gameState.Instance.StartCoroutine(blink(new Color(0.7f, 0.7f, 0.7f, 1), 0.1f));
        gameState.Instance.StartCoroutine(blink(blinkColor, 0.1f));
        // The clip runs at speed 4, so a quarter of its length is the time it actually takes.
        yield return new WaitForSeconds(gameObject.animation[prefixID + "_Hurt"].length / 4f);
        if (!paralized)
        {
            gameObject.animation.CrossFade(prefixID + "_Idle");
        }
        // DestroySelf returns at once if the death sequence has already started.
        if (hp == 0)
        {
            StartCoroutine(DestroySelf());
        }
        isAnimating = false;
    }

    public virtual IEnumerator attackAnimationHandle(Vector3 pPos)
    {
        isAnimating = true;
        gameObject.animation[prefixID + "_Attack"].speed = 4;
        gameObject.animation.Play(prefixID + "_Attack");

        StartCoroutine(dungeonManager.use.performFx(new Vector3(pPos.x, pPos.y - 15, -8),
            "spell&attack_anims",
            classAttackFxID,
            0.1f));

        StartCoroutine(soundManager.Instance.playSound(res.music[attackSound[UnityEngine.Random.Range(0, attackSound.Length)]]));

        yield return new WaitForSeconds(gameObject.animation[prefixID + "_Attack"].length / 4f);
        if (!isFreezed) gameObject.animation.Play(prefixID + "_Idle");
        isAnimating = false;
    }

    /// <summary>
    /// Marks up to eight tiles around parentTile as blocked by this monster, unless heroInvisible
    /// is set. Each neighbour id is an offset from parentTile.id built from 1 and
    /// dungeonGenerator.use.rows, and each call is guarded by a row or column bound so edge tiles
    /// skip the sides they lack.
    /// </summary>
    public void CheckCells()
    {
        if (heroInvisible) return;

        parentTile.canPass = false;
        if (parentTile.column > 0)
        {
            dungeonManager.use.TileList[parentTile.id - 1].blockedFunc(this);
        }

        if (parentTile.column < dungeonGenerator.use.columns - 1)
        {
            dungeonManager.use.TileList[parentTile.id + 1].blockedFunc(this);
        }

        if (parentTile.row < dungeonGenerator.use.rows -1)
        {
            dungeonManager.use.TileList[parentTile.id + dungeonGenerator.use.rows - 1].blockedFunc(this);
        }

        if (parentTile.row > 0)
        {
            dungeonManager.use.TileList[parentTile.id - dungeonGenerator.use.rows + 1].blockedFunc(this);
        }

        if (parentTile.row < dungeonGenerator.use.rows - 1 && parentTile.column < dungeonGenerator.use.columns -1)
        {
            dungeonManager.use.TileList[parentTile.id + dungeonGenerator.use.rows].blockedFunc(this);
        }

        if (parentTile.row < dungeonGenerator.use.rows - 1 && parentTile.column > 0)
        {
            dungeonManager.use.TileList[parentTile.id + dungeonGenerator.use.rows - 2].blockedFunc(this);
        }

        if (parentTile.row > 0 && parentTile.column < dungeonGenerator.use.columns && parentTile.column > 0)
        {
            dungeonManager.use.TileList[parentTile.id - dungeonGenerator.use.rows].blockedFunc(this);
        }

        if (parentTile.row > 0 && parentTile.column < dungeonGenerator.use.columns - 1)
        {
            dungeonManager.use.TileList[parentTile.id - dungeonGenerator.use.rows + 2].blockedFunc(this);
        }
    }

    /// <summary>
    /// Releases the blocked tiles and clears the marks; blockedArea itself is not emptied.
    /// </summary>
    public void deblock()
    {
        foreach (cellTile _c in blockedArea)
        {
            _c.deblockedFunc();
        }

        for (int i = 0; i < markPrefabs.Count; i++)
            dungeonManager.use.StartCoroutine(tween.use.ScaleObject(markPrefabs[i], 0, 0.1f, tween.OBJSTATE.Destroy));

        markPrefabs.Clear();
    }

    public bool isPerished
    {
        get
        {
            return _isPerished;
        }
        set
        {
            
            _isPerished = value;

            // Checked on every assignment, not only when the value becomes true.
            if (attemps <= 1) dungeonManager.use.isOneShot = true;
        }
    }

    /// <summary>
    /// Returns true at the first empty action-bar cell, or at the first filled cell holding a
    /// consumable of the same type; false otherwise.
    /// </summary>
    public bool checkInventorySpace(item_loot _item)
    {
        foreach(InventoryCell cell in gameState.Instance.actionBarCells){
            
            if(cell.state == InventoryCell.STATE.filled &&
               cell._item.type == _item.type &&
               cell._item.quantity == item.QUANTITY.consumable) return true;

            if(cell.state == InventoryCell.STATE.empty) return true;
        }

        return false;
    }

    public void TakeLoot(item_loot _item)
    {
        gameState.Instance.looterNum++;
       
        guiController.use.AddLootToInventory(_item);
        gameState.Instance.StartCoroutine(gameState.Instance.showObject(_item, transform.position));

    }

    private item_loot randomLoot(Dictionary<string, item_loot> lootTable)
    {
        List<string> _keys = new List<string>(lootTable.Keys);

        // Picks a key from lootTable but reads the item from res.items_loot, and returns a new
        // item_loot built from its fields so the stored entry is not handed out.
        string randomKey = _keys[UnityEngine.Random.Range(0, _keys.Count)];

        item_loot original = res.items_loot[randomKey];

        return new item_loot(original.nameID, original.sprID, original.descriptionID, original.quantity.ToString(), original.type.ToString(), original.isCastable, original.salvageCost, original.salvage_type.ToString(), original.loot_type.ToString(), original.durability, original.damageValue);
    }

    public void AddLoot()
    {
        // chance for all loot is 10%

        if (UnityEngine.Random.Range(0, 101) > 10) return;

        // Each branch draws a fresh number. An item needs a roll of 5 or less; otherwise hearts
        // need a new roll above 5, and coins come only when that roll is 5 or less too.
        if (UnityEngine.Random.Range(0, 101) <= 5)
        {
            item_loot _item = randomLoot(res.items_loot);

            if (checkInventorySpace(_item))
            {
                TakeLoot(_item);
            }
        }
        else if (UnityEngine.Random.Range(0, 101) > 5)
        {
            // add hearts
            int hearts = 2 * Mathf.CeilToInt(gameState.Instance.tempDungeonNum * 0.25f);

            dungeonManager.use.heartAmount += hearts;
            guiController.use.createLootInfo(hearts, "hearts",gameObject.transform.position, "+ ");
        }
        else
        {
            // add money
            int coins = 2 * Mathf.RoundToInt(gameState.Instance.tempDungeonNum * 0.3f);

            dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["coins_1"]));
            guiController.use.createCurrencyInformer(coins, "coins");
            guiController.use.createLootInfo(coins, "coins", gameObject.transform.position, "+ ");
        }
    }

    public virtual IEnumerator DestroySelf()
    {
        // The isPerished guard makes repeated calls from the hp setter and hitAnimationHandle
        // harmless. Loot is rolled at once; the cleanup waits until the hurt animation, the flash
        // and the blink have finished.
        if (isPerished) yield break;
        isPerished = true;

        AddLoot();

        while (isAnimating)
            yield return 0;
        while (splashing)
            yield return 0;
        while (isBlinking)
            yield return 0;

        playerManager.use.openTilesList.Add(parentTile);
        // Clears battleManager's attack flag so clicks on monsters are taken again.
        battleManager.use.isAttack = false;

        parentTile.canPass = true;
        parentTile.filled = false;
        parentTile._contains = cellTile.CONTAINS.nothing;
        foreach (cellTile _c in blockedArea)
        {
            _c.deblockedFunc();
        }

        if (weaponType == WEAPONTYPE.ranged)  parentTile.passibleHandler();

        // Tells listeners a monster of type mType has died.
        Messenger.Broadcast<MONSTERTYPE>("h_monsterDeadEvent",mType);

        if(!dungeonManager.use.isArena)dungeonManager.use.killedEnemies++;
        else dungeonManager.use.arenaKilled++;
        gameState.Instance.monstersKilled++;

        gameState.Instance.monstersKilledNum++;

        for (int i = 0; i < markPrefabs.Count; i++)
            dungeonManager.use.StartCoroutine(tween.use.ScaleObject(markPrefabs[i], 0, 0.1f, tween.OBJSTATE.Destroy));

        dungeonManager.use.poofEffectPool.Spawn(new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -8), Quaternion.identity);
        dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["Pfuh"]));
        // Ash is placed far back in z (75 minus a tenth of the row) so it draws behind tile
        // contents.
        Instantiate(dungeonGenerator.use.ashPrefab, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 75 - parentTile.row * 0.1f), Quaternion.identity);
        dungeonManager.use.activeMobs.Remove(parentTile.id);

        // Outside the arena, dungeonManager.use.checkMobs runs once the monster has left
        // activeMobs.
        if (!isArena) dungeonManager.use.checkMobs();

        // A boss (or a boss made a sheep) ends the boss quest and lowers attackBuffs by one on
        // every living mob; each change reruns calcAtt and refreshes their attack text.
        if(wasBoss || isBoss){
            Messenger.Broadcast("bossQuest");
            foreach(monster m in dungeonManager.use.allMobs){
                if(m != null)m.attackBuffs--;
            }
        }

        if(hasKey){
            // A key carried by the monster, or handed to a sheep by Polymorph, is dropped where it
            // died.
            dungeonManager.use.createKey(transform.position);
        }

        Destroy(gameObject);
    }
}
