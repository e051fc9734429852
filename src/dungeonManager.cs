/*
 * Runs one dungeon run in the scene: it exposes the hero's hearts, swords and gold as properties
 * that write through to gameState.Instance and refresh guiController, and it tracks tiles,
 * monsters, quest rewards and effect pools. Awake publishes the component as the static use, and
 * Start then builds the effect pools. A level begins through GameStartHandler or
 * continueGameStartHandler, which open the player's tile, close the exit door, create the key and
 * start the coTileClick polling loop. showArena and quitArena swap the dictionary held in
 * activeMobs between the dungeon set and the arena set, parking the dungeon set in
 * tempMonsterContainer. Pausing is a static flag set through the "gamePaused" message and read by
 * the click loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class dungeonManager : MonoBehaviour {
    //layer Id
    public const int guiLayerId = 9;
    public const int guiActionBarId = 14;

    /// <summary>
    /// Background sprite that bloodSplash tints to bloodSplashColor and back to normalSplashColor
    /// whenever hearts drop.
    /// </summary>
    [SerializeField] private tk2dSlicedSprite bgSplash;
    [SerializeField] private Color bloodSplashColor;
    [SerializeField] private Color normalSplashColor;

    public tk2dSlicedSprite blackBg;
    public dungeonGenerator dGClass;
    
    public tk2dTextMesh heartAmountT;
    public tk2dTextMesh swordAmountT;
    public tk2dTextMesh foodAmountT;
    /// <summary>
    /// Indexed by the number after the underscore in a clicked collider's name, so a tile's
    /// position in this list must match that number.
    /// </summary>
    public List<cellTile> TileList = new List<cellTile>();
    public List<cellTile> ArenaList = new List<cellTile>();
    
    public GameObject dustPrefab;
    public GameObject splash_swordPrefab;
    public GameObject poofPrefab;
    public GameObject sparkPrefab;
    public GameObject bloodSplashPrefab;
    public GameObject spritePrefab;
    public GameObject fxAnimPrefab;
    public GameObject lootInformerPrefab;
    public GameObject textPrefab;
    //bool
    public bool isArena;
    public int openCellsCashed;
    /// <summary>
    /// Must be assigned before ShowDoor runs, and its container must carry an exit component.
    /// </summary>
    public cellTile exitCellTemp;
    /// <summary>
    /// Replaced with a fresh key object at every level start.
    /// </summary>
    public keyStruct key;

    /// <summary>
    /// Slot 0 supplies the key sprite built in keyStruct.
    /// </summary>
    public tk2dSpriteCollectionData[] sprDatas = new tk2dSpriteCollectionData[5];
    /// <summary>
    /// Monsters that checkMobs iterates; while in the arena this holds a copy of arenaMobs.
    /// </summary>
    public Dictionary<int, monster> activeMobs = new Dictionary<int, monster>();
    /// <summary>
    /// killedEnemies is compared against this count to decide when the dungeon is cleared.
    /// </summary>
    public List<monster> allMobs = new List<monster>();
    public Dictionary<int, monster> arenaMobs = new Dictionary<int, monster>();
    /// <summary>
    /// Holds a copy of the dungeon's active monsters while the arena is shown, and quitArena copies
    /// it back.
    /// </summary>
    public Dictionary<int, monster> tempMonsterContainer = new Dictionary<int, monster>();
    /// <summary>
    /// Keyed by achievement id; addMiniAchievement adds each id at most once.
    /// </summary>
    public Dictionary<string, miniAchievement> miniAchievementList = new Dictionary<string, miniAchievement>();

    //clickEvent
    public event eventDelegate heroEvent;
    //initilize
    public static dungeonManager use;
    //GameObjectPool
    public GameObjectPool dustEffectPool;
    public GameObjectPool bloodSplatEffectPool;
    public GameObjectPool poofEffectPool;
    public GameObjectPool chestEffectPool;
    public GameObjectPool splashEffectPool;

    public bool haveMasterKey;
    public int _currentWeight;
    
    public float CRIT_RATE;
    //Game States

    static public bool isGamePaused;

    public bool isOneShot;
    public bool magicUsed;
    public bool haveLantern;
    /// <summary>
    /// Incremented once per killedEnemies assignment made outside the arena.
    /// </summary>
    public int challengeKilledEnemies;
    public bool questEnd;

    /// <summary>
    /// Straight pass-through to the saved coin count, with no clamp and no GUI update.
    /// </summary>
    public int goldAmount
    {
        get { return gameState.Instance.coins; }
        set { gameState.Instance.coins = value; }
    }

    /// <summary>
    /// Stores the value clamped to 0..9990, and always refreshes the GUI and raises heroEvent.
    /// </summary>
    public int heartAmount
    {
        get { return gameState.Instance.hp; }
        set
        {
            int previousHp = gameState.Instance.hp;
            gameState.Instance.hp = Mathf.Clamp(value, 0, 9990);
            // This test compares against the raw value and the next one against the clamped value.
            // With hp 0 and an assignment of -1, the blood splash plays but the hurt effects do
            // not, because the stored hp stays 0.
            if (previousHp > value)
            {
                StartCoroutine(bloodSplash());
            }
            StartCoroutine(guiController.use.addValueHandler(gameState.Instance.hp, guiController.valTYPE.hearts));
            if (previousHp > gameState.Instance.hp)
            {
                StartCoroutine(gameState.Instance.hScript.blink(new Color(0.7f, 0.7f, 0.7f, 1), 0.1f));
                StartCoroutine(gameState.Instance.hScript.PlayAnim(hero.ANIMTYPE._Hurt));
                // The integer Random.Range excludes its maximum, so the index falls within
                // 0..Length-1 of hitSoundIDS.
                gameState.Instance.StartCoroutine(soundManager.Instance.playSound(res.music[gameState.Instance.hScript.hitSoundIDS[UnityEngine.Random.Range(0, gameState.Instance.hScript.hitSoundIDS.Length)]]));
            }
            heroEvent();
        }
    }

    private int _swordAmount;


    /// <summary>
    /// Clamped to 1..9999, so setting 0 or a negative total shows 1; each set also refreshes the
    /// GUI sword counter.
    /// </summary>
    public int swordAmount
    {
        get { return _swordAmount; }
        set { _swordAmount = Mathf.Clamp(value, 1, 9999); StartCoroutine(guiController.use.addValueHandler(_swordAmount, guiController.valTYPE.swords)); }
    }
    private int _atBufs;
    /// <summary>
    /// A nonzero value spawns a "+ " loot label at the hero, and every set recomputes the attack.
    /// </summary>
    public int atBufs {
        get { return _atBufs; }
        set
        {
            _atBufs = value;
            if (value != 0)
            {
                guiController.use.createLootInfo(value,"swords",gameState.Instance.hScript.selfTransform.position,"+ ");
            }
            calcAttack();
        }
    }
    private int _atDebufs;
    /// <summary>
    /// Mirrors atBufs with a "- " label.
    /// </summary>
    public int atDebufs
    {
        get { return _atDebufs; }
        set
        {
            _atDebufs = value;
            if (value != 0)
            {
                guiController.use.createLootInfo(value, "swords", gameState.Instance.hScript.selfTransform.position,"- ");
            }
            calcAttack();
        }
    }
    /// <summary>
    /// Writes the base strength into the saved state and recomputes the attack.
    /// </summary>
    public int baseAt
    {
        get { return gameState.Instance.str; }
        set
        {
            gameState.Instance.str = value;
            calcAttack();
        }
    }


    /// <summary>
    /// The label colour is reset to white, then tinted for debuffs, then for buffs, so the buff
    /// tint wins when both are positive. The total goes through the clamped swordAmount. For
    /// example, str 5, buffs 3 and debuffs 2 give 6, while str 1 with debuffs 4 gives -3, which is
    /// stored as 1.
    /// </summary>
    public void calcAttack() {
        guiController.use.attackRateText.color = new Color(1, 1, 1, 1);
        if (atDebufs > 0) {
            guiController.use.attackRateText.color = new Color(1, 0.28235295f, 0, 1);
        }
        if (atBufs > 0) {
            guiController.use.attackRateText.color = new Color(0.23529412f, 1, 0, 1);
        }
        swordAmount=gameState.Instance.str+atBufs-atDebufs;
    }

    /// <summary>
    /// Waits five seconds, then reloads scene 0.
    /// </summary>
    IEnumerator waitTest() {
        yield return new WaitForSeconds(5);
        Application.LoadLevel(0);
    }
    
    /// <summary>
    /// gameOverStarted makes this run once per component lifetime. currentDungeonLevel only ever
    /// rises, to the dungeon just reached.
    /// </summary>
    public void GameOver() {
        if (gameOverStarted) return;
        gameOverStarted = true;
        if(gameState.Instance.currentDungeonLevel<gameState.Instance.tempDungeonNum)gameState.Instance.currentDungeonLevel = gameState.Instance.tempDungeonNum;
        Messenger.Broadcast("calculateOver");
    }

    public void changeHealth(int val) {
    }

    /// <summary>
    /// Snaps to the blood colour over 0.05 s, then fades alpha to 0.8 and the colour back to
    /// normal, both over 0.1 s and running at the same time.
    /// </summary>
    IEnumerator bloodSplash() {
        
        StartCoroutine(tween.use.colorChange(bgSplash, bloodSplashColor, 0.05f));
        yield return new WaitForSeconds(0.05f);
        StartCoroutine(tween.use.alpha(bgSplash, 0.8f, 0.1f));
        StartCoroutine(tween.use.colorChange(bgSplash, normalSplashColor, 0.1f));
        yield return 0;
    }
    public void pauseHandler(bool paused){
        isGamePaused = paused;
    }

    private bool gameOverStarted;

    public int _arenaKilled;
    /// <summary>
    /// Clamped to 0..8, so setting 9 stores 8; showArena waits for exactly 8.
    /// </summary>
    public int arenaKilled
    {
        get { return _arenaKilled; }
        set { _arenaKilled = Mathf.Clamp(value, 0, 8); }
    }
    /// <summary>
    /// The quest reward fields are filled by the notify methods and read later by the matching
    /// completion methods, so a notify must run before its completion.
    /// </summary>
    public int moneyReward;
    public int hpReward;
    public int swordReward;
    /// <summary>
    /// Pauses, fades to black, returns the camera to the origin, fades back in, and only then
    /// restores the dungeon monsters and unpauses.
    /// </summary>
    public IEnumerator quitArena() {
        Messenger.Broadcast("gamePaused", true);
        yield return new WaitForSeconds(0.1f);        
        yield return StartCoroutine(tween.use.alpha(blackBg, 1, 0.35f));
        Camera.main.gameObject.transform.position = new Vector3(0, 0, -10);
        yield return StartCoroutine(tween.use.alpha(blackBg, 0, 0.35f));
        isArena = false;
        activeMobs.Clear();
        // A new dictionary is built, so later changes to tempMonsterContainer do not reach
        // activeMobs.
        activeMobs = new Dictionary<int, monster>(tempMonsterContainer);
        Messenger.Broadcast("gamePaused", false);
    }
    /// <summary>
    /// Requires an instantiated object named "rewardChest(Clone)"; its doors are added while the
    /// screen is black.
    /// </summary>
    public IEnumerator showArena() {
        rewardChest chestScript = null;
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(tween.use.alpha(blackBg, 1, 0.35f));
        Camera.main.gameObject.transform.position = new Vector3(-794, 0, -10);
        chestScript = GameObject.Find("rewardChest(Clone)").GetComponent<rewardChest>();
            chestScript.AddDoors();
        yield return StartCoroutine(tween.use.alpha(blackBg, 0, 0.35f));
        StartCoroutine(chestScript.scriptDoor.closeDoor());
        tempMonsterContainer.Clear();
        // The copy is taken before activeMobs is replaced; building a new dictionary keeps the
        // following Clear from emptying the saved set.
        tempMonsterContainer = new Dictionary<int, monster>(activeMobs);
        activeMobs.Clear();
        activeMobs = new Dictionary<int, monster>(arenaMobs);
        isArena = true;
        Messenger.Broadcast("gamePaused", false);

        // Polls the backing field once per frame until eight arena kills are counted, then opens
        // the chest door.
        while (_arenaKilled != 8)
        {
            yield return 0;
        }
        StartCoroutine(chestScript.scriptDoor.openDoor());
    }

    private int _killedEnemies;
    /// <summary>
    /// Assignments made while isArena is true are dropped entirely. Each accepted set bumps
    /// challengeKilledEnemies and schedules checkEnemies.
    /// </summary>
    public int killedEnemies
    {
        get { return _killedEnemies; }
        set
        {
            if (!isArena) {
                _killedEnemies = value;
                challengeKilledEnemies++;
                StartCoroutine(checkEnemies());
            }
        }
    }
    private int _pesantSaved;
    /// <summary>
    /// Each assignment shows the progress text, and the quest ends when the count reaches 3.
    /// </summary>
    public int pesantSaved
    {
        get
        {
            return _pesantSaved;
        }
        set
        {
            _pesantSaved = value;
            StartCoroutine(handleFindPeople());
        }
    }
    /// <summary>
    /// At 3 the game pauses before the text, so play is stopped while the message shows. For
    /// example, a value of 2 shows "Villagers saved :2/3" and nothing more.
    /// </summary>
    IEnumerator handleFindPeople()
    {
        if (_pesantSaved == 3) {
            Messenger.Broadcast("gamePaused", true);
        }
        yield return StartCoroutine(tween.use.ShowTextBlinked("Villagers saved :" + _pesantSaved + "/3", new Vector3(320, 600, 1), 1));
        if (_pesantSaved == 3)
        {
            findPeopleEnd();
        }
    }

    /// <summary>
    /// Does not pause on its own; it relies on handleFindPeople having paused. It builds the
    /// quest-end menu from the stored reward fields.
    /// </summary>
    public void findPeopleEnd()
    {
        GameObject tempObj = Instantiate(res.menus["quest_end"], new Vector3(320, 480, 0), Quaternion.identity) as GameObject;        
        questEnd scr=tempObj.GetComponent<questEnd>();
        scr.INI(hpReward,moneyReward,swordReward,"Quest completed!");
        gameState.Instance.questCompleted++;
    }

    /// <summary>
    /// Rewards scale with the current dungeon number. In dungeon 4 this gives 12 gold, 8 hearts and
    /// 1 sword.
    /// </summary>
    public void findPeopleNotify()
    {
        if (!questEnd) questEnd = true;
        moneyReward = 3*gameState.Instance.tempDungeonNum;
        hpReward = 2*gameState.Instance.tempDungeonNum;
        swordReward = 1;
        Messenger.Broadcast("gamePaused", true);
        GameObject tempObj = Instantiate(res.menus["quest_message"], new Vector3(320, 480, 0), Quaternion.identity) as GameObject;        
        questMessage scr=tempObj.GetComponent<questMessage>();
        scr.INI(hpReward, moneyReward, swordReward,"Rescue       x3","peasant");
        // The sounds run as coroutines on dungeonGenerator.use, not on this component.
        dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["scroll"]));
        dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["noteQ"]));
    }

    /// <summary>
    /// Shows the completion menu using the rewards last stored by bossNotify.
    /// </summary>
    public void bossQuestEnd()
    {
        Messenger.Broadcast("gamePaused", true);
        GameObject tempObj = Instantiate(res.menus["quest_end"], new Vector3(320, 480, 0), Quaternion.identity) as GameObject;
        questEnd scr = tempObj.GetComponent<questEnd>();
        scr.INI(hpReward, moneyReward, swordReward, "Quest completed!");
        gameState.Instance.questCompleted++;
    }

    /// <summary>
    /// Boss rewards scale more steeply. In dungeon 3 this gives 18 gold, 15 hearts and 1 sword.
    /// </summary>
    public void bossNotify()
    {
        moneyReward = 6 * gameState.Instance.tempDungeonNum;
        hpReward = 5 * gameState.Instance.tempDungeonNum;
        swordReward = 1;
        Messenger.Broadcast("gamePaused", true);
        GameObject tempObj = Instantiate(res.menus["quest_message"], new Vector3(320, 480, 0), Quaternion.identity) as GameObject;
        questMessage scr = tempObj.GetComponent<questMessage>();
        scr.INI(hpReward, moneyReward, swordReward, "Kill","gobking");
        dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["scroll"]));
        dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["noteQ"]));        
    }

    /// <summary>
    /// Waits one frame, then compares kills with allMobs.Count. The reset to -1 also passes through
    /// the setter, but -1 never equals a list count, so the clear screen is not raised again for
    /// the same total.
    /// </summary>
    IEnumerator checkEnemies() {
        yield return 0;
        if (killedEnemies == use.allMobs.Count)
        {
            enemiesKilled();
            killedEnemies = -1;
        }
    }

    /// <summary>
    /// Uses local rewards, which hide the quest reward fields and leave them untouched.
    /// Random.Range(0, 101) yields 0..100, so values 41..100 (60 of 101) pay gold. In dungeon 10
    /// that means either 20 gold or 5 + ceil(3.0) = 8 swords.
    /// </summary>
    public void enemiesKilled()
    {
        int moneyReward=0;
        int swordsReward=0;
        if (UnityEngine.Random.Range(0, 101) > 40)
        {
            moneyReward = 2*gameState.Instance.tempDungeonNum;
        }
        else
        {
            swordsReward = 5 + Mathf.CeilToInt(gameState.Instance.tempDungeonNum * 0.3f);
        }
        Messenger.Broadcast("gamePaused", true);
        GameObject tempObj = Instantiate(res.menus["quest_end"], new Vector3(320, 480, 0), Quaternion.identity) as GameObject;        
        questEnd scr = tempObj.GetComponent<questEnd>();
        scr.INI(swordsReward, moneyReward, 0, "Dungeon cleared!");
    }


    /// <summary>
    /// In dungeon 5 the relic quest offers 15 gold, 5 hearts and 1 sword.
    /// </summary>
    public void relicNotify()
    {
        moneyReward = 3 * gameState.Instance.tempDungeonNum;
        hpReward = 1 * gameState.Instance.tempDungeonNum;
        swordReward = 1;
        Messenger.Broadcast("gamePaused", true);
        GameObject tempObj = Instantiate(res.menus["quest_message"], new Vector3(320, 480, 0), Quaternion.identity) as GameObject;
        questMessage scr = tempObj.GetComponent<questMessage>();
        scr.INI(hpReward, moneyReward, swordReward, "Find","rostrum1");
        dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["scroll"]));
        dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["noteQ"]));        
    }

    /// <summary>
    /// Shows the completion menu using the rewards last stored by relicNotify.
    /// </summary>
    public void relicFind()
    {
        Messenger.Broadcast("gamePaused", true);
        GameObject tempObj = Instantiate(res.menus["quest_end"], new Vector3(320, 480, 0), Quaternion.identity) as GameObject;
        questEnd scr = tempObj.GetComponent<questEnd>();
        scr.INI(hpReward, moneyReward, swordReward, "Quest completed!");
        gameState.Instance.questCompleted++;
    }

    /// <summary>
    /// Subscribes the pause handler before broadcasting an unpause, so the static flag starts
    /// cleared.
    /// </summary>
    void OnEnable() {
        Messenger.AddListener<bool>("gamePaused", pauseHandler);
        Messenger.Broadcast("gamePaused", false);
        Messenger.AddListener("AddKey", AddKey);  
        Messenger.CoAddListener("restartGame", restartGame);      
    }
    void OnDisable()
    {
        // Removes the AddKey listener only when the event table still holds that key.
        if (Messenger.eventTable.ContainsKey("AddKey")) Messenger.RemoveListener("AddKey", AddKey);        
}

    private void AddKey() {
    }
    /// <summary>
    /// Reloads scene 0 in response to the "restartGame" message.
    /// </summary>
    IEnumerator restartGame()
    {
        Application.LoadLevel(0);
        yield return 0;
    }

    /// <summary>
    /// use is set here rather than in Start, so other components' Start methods can reach it.
    /// </summary>
    void Awake() {
        dGClass = GetComponent<dungeonGenerator>();
        use = this;
    }
    /// <summary>
    /// The screen starts fully black until a start handler fades it out.
    /// </summary>
    IEnumerator Start() {
        blackBg.color = new Color(0, 0, 0, 1);
        poolINI();
        yield return 0;
    }

    public int activeBarSlots=1;
    public int maxWeight = 10;
    public int initiativeChance = 1;
    public int critChance = 1;
    /// <summary>
    /// Only active monsters that are not ranged, not sheep and not paralized re-check their cells.
    /// </summary>
    public void checkMobs() {
        foreach (monster mob in activeMobs.Values)
        {
            if (mob.weaponType != monster.WEAPONTYPE.ranged && mob.monsterName!=monster.MONSTERNAME.sheep&&!mob.paralized) mob.CheckCells();
        }
    }
    /// <summary>
    /// Same filter as the other overload, but it skips the given monster.
    /// </summary>
    public void checkMobs(monster exception)
    {
        foreach (monster mob in activeMobs.Values)
        {
            if (mob!= exception) if (mob.weaponType != monster.WEAPONTYPE.ranged && !mob.paralized&&mob.monsterName != monster.MONSTERNAME.sheep) mob.CheckCells();
        }
    }
    //INI
    
    void initPrefab(GameObject target) {
        
    }

    /// <summary>
    /// Each pooled spark gets an effectHandler marked as a chest effect.
    /// </summary>
    void initPrefabChestEffect(GameObject target) {
        effectHandler tempEffect = target.AddComponent<effectHandler>();
        tempEffect._type = effectHandler.TYPE.chestEffect;
    }

    /// <summary>
    /// Prefabs and pool sizes per effect; the splash pool needs a "splashEffect" entry in
    /// res.tempObjects.
    /// </summary>
    void poolINI() {
        dustEffectPool = new GameObjectPool(dustPrefab, 5, new Action<GameObject>(initPrefab), false);
        bloodSplatEffectPool = new GameObjectPool(bloodSplashPrefab, 6, new Action<GameObject>(initPrefab), false);
        poofEffectPool = new GameObjectPool(poofPrefab, 5, new Action<GameObject>(initPrefab), false);
        chestEffectPool = new GameObjectPool(sparkPrefab, 2, new Action<GameObject>(initPrefabChestEffect), false);
        splashEffectPool = new GameObjectPool(res.tempObjects["splashEffect"], 4, new Action<GameObject>(initPrefab), false);
    }

    /// <summary>
    /// Starts the CloseDoor coroutine on the exit object in exitCellTemp.
    /// </summary>
    public void ShowDoor()
    {
        exit _exit = exitCellTemp.container.GetComponent<exit>();
        StartCoroutine(_exit.CloseDoor());        
    }

    /// <summary>
    /// Resumes a run without the one-second wait, the music switch or the last-death notice. It
    /// also places the GUI and hides bgGlow, so the scene must contain guiCamera with a "!gui"
    /// child, mainCamera with a "bgGlow" child, and dungeonNumText.
    /// </summary>
    public IEnumerator continueGameStartHandler() {
        Camera guiCam = GameObject.Find("guiCamera").GetComponent<Camera>();
        Transform cam = GameObject.Find("mainCamera").transform;
        GameObject gui = guiCam.transform.Find("!gui").gameObject;

        Camera.main.transform.position = new Vector3(0, 0, -10);
        GameObject bgGlow = cam.Find("bgGlow").gameObject;
        
        gui.transform.position = new Vector3(327, 420, -1);
        bgGlow.active = false;
        StartCoroutine(tween.use.alpha(blackBg, 0, 0.2f));
        StartCoroutine(tween.use.showLogoText("Dungeon " + gameState.Instance.tempDungeonNum, new Color(1, 0.63529414f, 0.39607844f, 1), new Color(0.8039216f, 0, 0, 1)));
        
        tk2dTextMesh dungeonNumText = GameObject.Find("dungeonNumText").GetComponent<tk2dTextMesh>();
        dungeonNumText.text = "Dungeon\n-"+gameState.Instance.tempDungeonNum+"-";
        dungeonNumText.Commit();
        playerManager.use.currentTile.Open();
        ShowDoor();
        key = new keyStruct("key");
        // The click loop runs on playerManager.use, so it lives and dies with that component.
        playerManager.use.StartCoroutine(coTileClick());   
        if (guiController.use.IfItemExists(item_loot.TYPE.lantern_type)){
            Messenger.CoBroadcast("lantern_type");  
        }
        if(guiController.use.IfItemExists(item_loot.TYPE.compas_type)){
            Messenger.CoBroadcast("compas_type");
        }
        if (guiController.use.IfItemExists(item_loot.TYPE.treasureMap_type))
        {
            Messenger.CoBroadcast("treasureMap_type");
        }
        // The ring stack count is passed as the number of hearts restored; zero does nothing.
        int healthRingAmount=guiController.use.stackItemEffect(item_loot.TYPE.ringHealth_type);
            restoreHealth(healthRingAmount);
        guiController.use.allSameItems();
        yield return 0;
    }
    /// <summary>
    /// Holds one second on black, then switches to the dungeon soundtrack only if it is not already
    /// the current clip.
    /// </summary>
    public IEnumerator GameStartHandler() {
        blackBg.color = new Color(0, 0, 0, 1);
        yield return new WaitForSeconds(1);

        if (soundManager.Instance._audioSorce.clip != res.music["dungelotost_soundtrack1"])
        {
            StartCoroutine(soundManager.Instance.switchFadeMusic(0, 1, res.music["dungelotost_soundtrack1"], 1));
            soundManager.Instance._audioSorce.loop = true;
        }

        StartCoroutine(tween.use.alpha(blackBg, 0, 0.2f));
        StartCoroutine(tween.use.showLogoText("Dungeon " + gameState.Instance.tempDungeonNum, new Color(1, 0.63529414f, 0.39607844f, 1), new Color(0.8039216f, 0, 0, 1)));
        tk2dTextMesh dungeonNumText = GameObject.Find("dungeonNumText").GetComponent<tk2dTextMesh>();
        dungeonNumText.text = "Dungeon\n-"+gameState.Instance.tempDungeonNum+"-";
        dungeonNumText.Commit();
        playerManager.use.currentTile.Open();
        ShowDoor();
        key = new keyStruct("key");
        playerManager.use.StartCoroutine(coTileClick());

        // The notice appears when the player re-enters the dungeon of their last death, except
        // dungeon 1. lastDungeon is then reset to 0 so it shows only once.
        if (gameState.Instance.tempDungeonNum == gameState.Instance.lastDungeon && gameState.Instance.tempDungeonNum!=1) {            
            GameObject tempObj = Instantiate(res.menus["notifyMenu_messageWithSprite"], new Vector3(320, 480, -5), Quaternion.identity) as GameObject;
            tempObj.GetComponent<motifyMenu_messageSprite>().SetMessageSprite("You've died here last time. Find the fallen hero.", sprDatas[5], "rip");                 
            gameState.Instance.lastDungeon = 0;
        }


        if (guiController.use.IfItemExists(item_loot.TYPE.lantern_type)){
            Messenger.CoBroadcast("lantern_type");  
        }
        if(guiController.use.IfItemExists(item_loot.TYPE.compas_type)){
            Messenger.CoBroadcast("compas_type");
        }
        if (guiController.use.IfItemExists(item_loot.TYPE.treasureMap_type))
        {
            Messenger.CoBroadcast("treasureMap_type");
        }
        int healthRingAmount=guiController.use.stackItemEffect(item_loot.TYPE.ringHealth_type);
            restoreHealth(healthRingAmount);
        guiController.use.allSameItems();        
        yield return 0;
    }

    /// <summary>
    /// Goes through heartAmount, so the clamp, the GUI refresh and heroEvent all apply. The healing
    /// effect spawns at the hero at z -9.
    /// </summary>
    public void restoreHealth(int times) {
        if (times == 0) return;
        heartAmount += times;
        Instantiate(res.fxs["fx_hp"], new Vector3(gameState.Instance.hScript.selfTransform.position.x, gameState.Instance.hScript.selfTransform.position.y, -9), Quaternion.identity);
    }

    /// <summary>
    /// Does nothing until a key object exists. Otherwise it lifts the key 30 units above pos and
    /// starts its bobbing.
    /// </summary>
    public void createKey(Vector3 pos)
    {
        if (key.selfTransform == null) {
            return;
        }
        key.selfTransform.position = new Vector3(pos.x,pos.y+30 , pos.z);        
        key.spr.Play("spark_key");
        key.spr.playAutomatically = true;
        StartCoroutine(key.ObjectShake(key.selfTransform));
        dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["DropKey"]));
    }

    /// <summary>
    /// Completion callback that destroys the effect object once its clip ends.
    /// </summary>
    private void HitCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        Destroy(sprite.gameObject);
    }

    /// <summary>
    /// After the delay, spawns the effect 30 units above pos at z -9 with a random rotation of
    /// 0..359 degrees. The animation library is loaded from Resources "animations/" plus animLib on
    /// every call.
    /// </summary>
    public IEnumerator performFx(Vector3 pos, string animLib, string fxID, float delay)
    {
        yield return new WaitForSeconds(delay);
        GameObject tempObj = Instantiate(fxAnimPrefab, new Vector3(pos.x,pos.y+30, -9), Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(0, 360)))) as GameObject;
        tk2dAnimatedSprite splSpr = tempObj.GetComponent<tk2dAnimatedSprite>();
        splSpr.gameObject.layer = guiLayerId;
        splSpr.anim = (tk2dSpriteAnimation)Resources.Load("animations/"+animLib, typeof(tk2dSpriteAnimation));        
        splSpr.Play(fxID);
        splSpr.animationCompleteDelegate = HitCompleteDelegate;
        yield return 0;
    }

    /// <summary>
    /// Same as the previous overload, plus a uniform scale.
    /// </summary>
    public IEnumerator performFx(Vector3 pos, string animLib, string fxID,float scale, float delay)
    {
        yield return new WaitForSeconds(delay);
        GameObject tempObj = Instantiate(fxAnimPrefab, new Vector3(pos.x, pos.y + 30, -9), Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(0, 360)))) as GameObject;
        tk2dAnimatedSprite splSpr = tempObj.GetComponent<tk2dAnimatedSprite>();
        splSpr.gameObject.layer = guiLayerId;
        splSpr.scale = new Vector3(scale, scale, scale);
        splSpr.anim = (tk2dSpriteAnimation)Resources.Load("animations/" + animLib, typeof(tk2dSpriteAnimation));
        splSpr.Play(fxID);
        splSpr.animationCompleteDelegate = HitCompleteDelegate;
        yield return 0;
    }

    /// <summary>
    /// With fade, alpha starts dropping 0.2 s after play, and the destroy callback is attached only
    /// after that fade's 0.2 s wait.
    /// </summary>
    public IEnumerator performFx(Vector3 pos, string animLib, string fxID, float scale, float delay,bool fade)
    {
        yield return new WaitForSeconds(delay);
        GameObject tempObj = Instantiate(fxAnimPrefab, new Vector3(pos.x, pos.y + 30, -9), Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(0, 360)))) as GameObject;
        tk2dAnimatedSprite splSpr = tempObj.GetComponent<tk2dAnimatedSprite>();
        splSpr.gameObject.layer = guiLayerId;
        splSpr.scale = new Vector3(scale, scale, scale);
        splSpr.anim = (tk2dSpriteAnimation)Resources.Load("animations/" + animLib, typeof(tk2dSpriteAnimation));
        splSpr.Play(fxID);
        if (fade)
        {
            yield return new WaitForSeconds(0.2f);
            StartCoroutine(tween.use.alpha(splSpr,0, 0.2f));
            yield return new WaitForSeconds(0.2f);
        }
        splSpr.animationCompleteDelegate = HitCompleteDelegate;
        yield return 0;
    }
    //Tile Click Start
    public IEnumerator coTileClick()
    {
        while (true)
        {
            if (Input.GetMouseButtonUp(0)&&!isGamePaused )
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider.name.Contains("cell"))
                {
                    string[] words = hit.collider.name.Split('_');
                    cellTile _cellTile = TileList[Convert.ToInt32(words[1])];
                    if (!_cellTile.blocked && !_cellTile.opened && _cellTile.passible)
                    {
                        _cellTile.Open();
                        _cellTile.selfSprite.spriteId = _cellTile.selfSprite.GetSpriteIdByName(_cellTile.sprOpenedTileID);
                    }
                }
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Each else-if chain awards only its highest reached tier per call. For example, 150 kills
    /// adds "berseker" but not "knight". "lucky" is added while no traps have been triggered.
    /// </summary>
    public void checkMiniAchievements()
    {
        if (gameState.Instance.cellsOpened >= 100) addMiniAchievement("explorer");

        int dungeonNum = gameState.Instance.tempDungeonNum;
        if (dungeonNum >= 75) addMiniAchievement("legend");
        else if (dungeonNum >= 40) addMiniAchievement("hero");
        else if (dungeonNum >= 15) addMiniAchievement("adventurer");

        if (gameState.Instance.trapsFallen >= 25) addMiniAchievement("unlucky");
        if (gameState.Instance.salvageNum >= 20) addMiniAchievement("salvager");

        if (gameState.Instance.looterNum >= 70) addMiniAchievement("masterLooter");
        else if (gameState.Instance.looterNum >= 30) addMiniAchievement("looter");

        if (use.swordAmount >= 50) addMiniAchievement("armed&dangerous");
        if (gameState.Instance.questCompleted >= 5) addMiniAchievement("masterQuest");
        if (gameState.Instance.allyFind >= 10) addMiniAchievement("ally");
        if (gameState.Instance.masterArena >= 2) addMiniAchievement("masterArena");
        if (gameState.Instance.trapsFallen <= 0) addMiniAchievement("lucky");

        int scrolls = gameState.Instance.scrollsUsed;
        if (scrolls >= 100) addMiniAchievement("archimage");
        else if (scrolls >= 60) addMiniAchievement("mage");
        else if (scrolls >= 20) addMiniAchievement("disciple");
        else if (scrolls >= 10) addMiniAchievement("appertience");

        int kills = gameState.Instance.monstersKilled;
        if (kills >= 200) addMiniAchievement("monster_slayer");
        else if (kills >= 100) addMiniAchievement("berseker");
        else if (kills >= 60) addMiniAchievement("knight");
        else if (kills >= 40) addMiniAchievement("warrior");
        else if (kills >= 20) addMiniAchievement("squire");
        else if (kills >= 5) addMiniAchievement("peasant");
    }

    /// <summary>
    /// Duplicate ids are ignored; the id must exist in res.ma_description.
    /// </summary>
    void addMiniAchievement(string id)
    {
        if (!miniAchievementList.ContainsKey(id))
        {
            miniAchievementList.Add(id, res.ma_description[id]);
        }
    }

    //Spr Animation object Start
    public class keyStruct {
        public GameObject keyObj;
        public GameObject keyPrefab;
        public tk2dAnimatedSprite spr;
        public Transform selfTransform;
        /// <summary>
        /// Set by MoveToExit; it ends both the shake loop and any slide in progress.
        /// </summary>
        public bool clicked;

        /// <summary>
        /// The argument is not used. The key is loaded from "sprAnimObj" and placed far off-screen
        /// at x -9999. A 100x150 box collider and an eventObject that fires "openDoor" as a
        /// coroutine without destroying the object make it clickable.
        /// </summary>
        public keyStruct(string nullStuct)
        {
            keyPrefab = Resources.Load("sprAnimObj") as GameObject;
            GameObject tempObj = Instantiate(keyPrefab, new Vector3(-9999, 0, 0), Quaternion.identity) as GameObject;
            keyObj = tempObj;
            clicked = false;
            selfTransform = keyObj.transform;
            BoxCollider _collider = tempObj.AddComponent<BoxCollider>();
            _collider.size = new Vector3(100, 150, 0.1f);
            tempObj.AddComponent<eventObject>().eventName = "openDoor";
            tempObj.GetComponent<eventObject>().isCoroutine = true;
            tempObj.GetComponent<eventObject>().isDestroy = false;
            spr = tempObj.GetComponent<tk2dAnimatedSprite>();
            tempObj.GetComponent<eventObject>().selfSprite = spr;
            spr.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[0], 22);
            spr.anim = (tk2dSpriteAnimation)Resources.Load("animations/" + "spriteAnimations", typeof(tk2dSpriteAnimation));            
        }

        /// <summary>
        /// Alternates a 15-unit rise over 1.4 s with a 15-unit fall over 1.0 s until the key is
        /// clicked.
        /// </summary>
        public IEnumerator ObjectShake(Transform tr)
        {
            while (!clicked)
            {
                yield return dungeonManager.use.StartCoroutine(SlideOffSet(tr, 15, 1.4f));
                yield return dungeonManager.use.StartCoroutine(SlideOffSet(tr, -15, 1.0f));
            }
        }

        /// <summary>
        /// Eases with 1 - cos(t·π/2). At t = 0.5 that is about 0.293, so a 15-unit slide sits near
        /// 4.4. Once t passes 1, Mathf.Lerp clamps the factor, so the last frame lands exactly on
        /// start + end.
        /// </summary>
        public IEnumerator SlideOffSet(Transform obTransform ,float end,float timer)
        {
            if (obTransform == null) yield break;
            float t = 0;
            var start = obTransform.position;
            while (t < 1)
            {
                if (obTransform == null||clicked) yield break;
                t += Time.deltaTime * (1 / timer);
                obTransform.position = new Vector3(obTransform.position.x, Mathf.Lerp(start.y, start.y + end, 1 - Mathf.Cos((t * Mathf.PI) * 0.5f)), obTransform.position.z);
                yield return true;
            }
        }
        /// <summary>
        /// clicked is set first so the shake and slide coroutines stop before the key flies to the
        /// exit.
        /// </summary>
        public IEnumerator MoveToExit(Vector3 exitPos)
        {
            clicked = true;
            dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["Pickup_Key_01"]));
            yield return new WaitForSeconds(0.1f);
            yield return dungeonManager.use.StartCoroutine(tween.use.moveAndrot(selfTransform, new Vector3(exitPos.x, exitPos.y, -9), 700));
        }
    }
}
