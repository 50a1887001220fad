/*
 * Singleton bundle of monster audio clips, set up on an object loaded from Sound/MonsterSoundPack.
 * Attack and victory effects are chosen by mapping an Animator's controller name to a
 * MonsterRoleType and that role to a SoundGroup. Voices are chosen by mapping a numeric race type
 * to a VoiceGroup and rolling a random number against the rate fields. The race's grade from the
 * balance table decides between unique lines and normal ones. Clips play through
 * SoundPlayer.Instance, and a false or null result means nothing was played.
 */
using 	UnityEngine;
using	Core;
public class MonsterSoundPack : MonoBehaviour
{
    [System.Serializable]
    public class SoundGroup
    {
        public	AudioClip		Attack;						//	공격 사운드
		public	AudioClip		Victory;					//	승리 사운드
    }

    [System.Serializable]
    public class VoiceGroup
    {
        /// <summary>
        /// Any of these arrays may be empty; PlayVoice checks each Length before picking a random
        /// index.
        /// </summary>
        public AudioClip[] Emotion;
        public AudioClip[] Normal;
		public AudioClip[] Unique;			//	특별한 종족들 ( 소환사, 바포메트, 버섯악귀 )은 이 Array에 등록된클립 들을 재생한다
    }

    public SoundGroup		Archer;						//	종족 타입별 사운드 
    public SoundGroup		Assassin;					
    public SoundGroup		Bard;						
    public SoundGroup		Defender;					
    public SoundGroup		Fighter;					
    public SoundGroup		Healer;						
    public SoundGroup		Sniper;						
    public SoundGroup		StickMan;					
    public SoundGroup		SwordMan;					
    public SoundGroup		Thief;						
    public SoundGroup		Warrior;					
    public SoundGroup		Wizard;						

    public	VoiceGroup		voiceVineMale;
    public	VoiceGroup		voiceVineFemale;
    public	VoiceGroup		voiceCat;
    public	VoiceGroup		voiceFennecFox;
    public	VoiceGroup		voiceElMale;
    public	VoiceGroup		voiceElFemale;
    public	VoiceGroup		voiceGirin;
    public	VoiceGroup		voiceGoblin;
    public	VoiceGroup		voiceLion;
    public	VoiceGroup		voiceLizardman;
    public	VoiceGroup		voiceMaskMan;
    public	VoiceGroup		voiceMinotaur;
    public	VoiceGroup		voiceMonkey;
    public	VoiceGroup		voiceMurloc;
    public	VoiceGroup		voiceWolf;
    public	VoiceGroup		voiceYeti;
    public	VoiceGroup		voicePenguin;
    public	VoiceGroup		voiceSkeleton;
    public	VoiceGroup		voiceWoodMan;
    public	VoiceGroup		voicePanda;
    public	VoiceGroup		voiceTurtle;
    public	VoiceGroup		voiceOgre;
    public	VoiceGroup		voiceImp;

	public	VoiceGroup		voiceClbe;							//	소환사	몬스터 보이스 
	public	VoiceGroup		voiceLive;							//	라이브 ( 라이브는 크라우드 펀딩 몬스터 이벤트에 속한다)
	public	VoiceGroup		voiceDevilCow;
	public	VoiceGroup		voiceGremlin;						
																
	public	VoiceGroup		voicePig;							//	리틀 피그, 황금 돼지, 거대 리틀 피그 보이스



    /// <summary>
    /// Thresholds for PlayVoice's roll of 0 to 99. Unique alone applies at grade 4 and above; below
    /// that, Normal and then Emotion are tested one after the other.
    /// </summary>
    public int EmotionVoiceRate = 40;       //  감정
    public int NormalVoiceRate = 15;        //  멘트
    public int UniqueVoiceRate = 45;

    private static MonsterSoundPack _instance;
    /// <summary>
    /// Loads the object through ResourceManager on first access and caches its MonsterSoundPack
    /// component for later calls.
    /// </summary>
    public static MonsterSoundPack Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = ResourceManager.LoadByPath("Sound/MonsterSoundPack") as GameObject;
                obj.name = "MonsterSoundPack";
                _instance = obj.GetComponent<MonsterSoundPack>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Has no body; calling it through Instance only triggers the lazy load.
    /// </summary>
    public void DoNothing()
    {
        // 아무것도 하지 않는다
        // 파라폼으로만 같다 줌
    }

    /// <summary>
    /// Keeps the pack alive across scene loads so the cached _instance is not destroyed with a
    /// scene.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

	/// <summary>
	/// Plays the attack sound.
	/// </summary>
	/// <returns><c>true</c>, if attack sound was played, <c>false</c> otherwise.</returns>
	/// <param name="animator">Animator.</param>
	/// <param name="count">Count.</param>
    public bool PlayAttackSound(Animator animator, int count)
	{
		// Unknown animators resolve to None, which Get maps to null, so the method returns false
		// without playing anything.
		MonsterRoleType roleType = GetAnimationType(animator);
		SoundGroup	group = Get((int)roleType);
        if (group != null && group.Attack != null)
        {
			SoundPlayer.Instance.PlaySfx(group.Attack, count);
			return true;
        }
		return false;
	}

	/// <summary>
	/// Plays the victory sound.
	/// </summary>
	/// <returns><c>true</c>, if victory sound was played, <c>false</c> otherwise.</returns>
	/// <param name="animator">Animator.</param>
	/// <param name="count">Count.</param>
	public bool PlayVictorySound(Animator animator, int count = 1)
	{
		MonsterRoleType roleType = GetAnimationType(animator);
		SoundGroup	group = Get((int)roleType);
		if (group != null && group.Victory != null)
		{
			SoundPlayer.Instance.PlaySfx(group.Victory, count);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Animator,RuntimeAnimationController의 이름을 Core.MonsterRoleType을 매핑한다
	/// 사실 엄밀하게 말하면 이를 근거로 토대로 찾는게 성능도 안좋고 실수도 소지가 다분하다
	/// 경험적으로만 봐도 지금까지 이때문에 실수한 적이 아예 없는건 아니다
	/// 하지만 빌드 데이터를 현재 구조에서 Animator관련 데이터를 내포하고 있지 않아 이렇 하드 코딩을 할 수 밖에 없다
	/// 필요에 따라선 Animator의 이름과 GundoMosnter데이터 테이블의 AnimType Column 에 동일한 값을 입력해야 한다.
	/// </summary>
	/// <returns>The animation type.</returns>
	/// <param name="animator">Animator.</param>
	MonsterRoleType GetAnimationType(Animator animator)
	{
		// A missing animator or controller falls back to Warrior, so such monsters still play the
		// Warrior sounds.
		if (animator == null || animator.runtimeAnimatorController == null)
			return MonsterRoleType.Warrior;


		// Matching uses exact controller asset names; any other name falls through to None.
		string name = animator.runtimeAnimatorController.name;
		if (name == "Animator_Archer")
			return MonsterRoleType.Archer;
		if (name == "Animator_Warrior")
			return MonsterRoleType.Warrior;
		if (name == "Animator_Warrior")
			return MonsterRoleType.Warrior;
		if (name == "Animator_Wizard")
			return MonsterRoleType.Wizard;
		if (name == "Animator_Sniper")
			return MonsterRoleType.Sniper;
		if (name == "Animator_Assassin")
			return MonsterRoleType.Assassin;
		if (name == "Animator_Defender")
			return MonsterRoleType.Defender;
		if (name == "Animator_Fighter")
			return MonsterRoleType.Fighter;
		if (name == "Animator_Healer")
			return MonsterRoleType.Healer;
		if (name == "Animator_SwordMan")
			return MonsterRoleType.SwordMan;
		if (name == "Animator_StickMan")
			return MonsterRoleType.StickMan;

		return MonsterRoleType.None;
	}

	/// <summary>
	/// Several role variants share one group, e.g. NewDefender uses Defender, and WizardImp and
	/// WhipMan use Wizard. Unlisted roles, including None, return null.
	/// </summary>
	SoundGroup	Get(int roleType)
	{
        switch ((MonsterRoleType)roleType)
        {
            case MonsterRoleType.Defender:
            case MonsterRoleType.NewDefender:
                return Defender;

            case MonsterRoleType.Assassin:
                return Assassin;

            case MonsterRoleType.Warrior:
            case MonsterRoleType.NewWarrior:
                return	Warrior;

            case MonsterRoleType.Healer:
            case MonsterRoleType.NewHealer:
                return Healer;

            case MonsterRoleType.Bard:
                return Bard;

            case MonsterRoleType.Sniper:
                return Sniper;

            case MonsterRoleType.Archer:
            case MonsterRoleType.NewArcher:
                return Archer;

            case MonsterRoleType.Wizard:
            case MonsterRoleType.WizardImp:
            case MonsterRoleType.WhipMan:
                return Wizard;

            case MonsterRoleType.Thief:
                return Thief;

            case MonsterRoleType.Fighter:
                return Fighter;

            case MonsterRoleType.SwordMan:
            case MonsterRoleType.BigSwordMan:
            case MonsterRoleType.ShortSwordMan:
            case MonsterRoleType.NewSwordMan:
                return Warrior;

            case MonsterRoleType.StickMan:
                return StickMan;
        }
        return null;
	}


    /// <summary>
    /// use PlayVoice(int raceType, AudioSource source)
    /// </summary>
	/// <param name="raceType">몬스터 종족 타입</param>
	/// <param name="delay">Delay.</param>
	/// <param name="force">확률에 상관없이 무조건 플레이 할지 여부</param>
    public void PlayVoice(int raceType, float delay = 0.0f, bool force = false)
    {
        // Convenience overload that passes a null source and discards the returned handle.
        PlayVoice(raceType, null, delay, force);
    }

	/// <summary>
	/// 종족타입과 보이스의 Delay를 지정, 강제재생여부 또한 입력받는다
	/// </summary>
	/// <param name="raceType">몬스터 종족 타입</param>
	/// <param name="source">몬스터 오디오 소스</param>
	/// <param name="delay">Delay.</param>
	/// <param name="force">force.</param>
	public SfxHandle	 PlayVoice(int raceType, AudioSource source, float delay = 0.0f, bool force = false)
    {
        // A race with no balance entry, or with no voice group in GetVoice, plays nothing and
        // returns null.
        MonsterRaceInfo info = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
        if (info == null)
            return null;

        int grade = info.grade;

        VoiceGroup voiceGroup = GetVoice(raceType);
        if (voiceGroup == null)
            return null;

        // Random.Range with int bounds excludes the upper bound, so Rate is 0 to 99. force sets it
        // to 0, which passes every threshold below.
        int Rate = Random.Range(0, 100);
        if (force == true)
        {
            Rate = 0;
        }

        // At grade 4 and above, a roll of 0 to 45 (46 of 100 values with the default rate) plays a
        // random Unique clip, or an Emotion clip if Unique is empty. Higher rolls play nothing.
        if (grade >= 4)
        {
            if (Rate <= UniqueVoiceRate)
            {
                if (voiceGroup.Unique.Length > 0)
                {
                    int count = Random.Range(0, voiceGroup.Unique.Length);
                    return SoundPlayer.Instance.PlaySfx(voiceGroup.Unique[count], source, delay);
                }
                else if (voiceGroup.Emotion.Length > 0)
                {
                    int count = Random.Range(0, voiceGroup.Emotion.Length);
                    return SoundPlayer.Instance.PlaySfx(voiceGroup.Emotion[count], source, delay);
                }
            }
        }
        else
        {
            // Below grade 4 the roll is tested twice. With the default rates, Rate 10 plays a
            // Normal clip. Rate 30 fails that test, becomes 15 after subtracting 15, and plays an
            // Emotion clip. Rate 60 becomes 45 and plays nothing. A low roll with an empty Normal
            // array falls through to Emotion, since its reduced value is negative.
            if (Rate <= NormalVoiceRate)
            {
                if (voiceGroup.Normal.Length > 0)
                {
                    int count = Random.Range(0, voiceGroup.Normal.Length);
                    return SoundPlayer.Instance.PlaySfx(voiceGroup.Normal[count], source, delay);
                }
            }
           
            Rate -= NormalVoiceRate;
            if (Rate <= EmotionVoiceRate)
            {
                if (voiceGroup.Emotion.Length > 0)
                {
                    int count = Random.Range(0, voiceGroup.Emotion.Length);
                    return SoundPlayer.Instance.PlaySfx(voiceGroup.Emotion[count], source, delay);
                }
            }
        }

        return null;
    }


    /// <summary>
    /// Maps race ids to voice groups through ranges, mostly blocks that start at a value ending in
    /// 99, plus single ids. Tests run in order, but no two ranges overlap, so order does not change
    /// the result. Any id outside them returns null.
    /// </summary>
    VoiceGroup GetVoice(int raceType)
    {
        if (raceType >= 0 && raceType <= 6)
        {
            return voiceGoblin;
        }

        if (raceType >= 99 && raceType <= 106)
        {
            return voiceMaskMan;
        }

        if (raceType >= 199 && raceType <= 205)
        {
            return voiceWoodMan;
        }

        if (raceType >= 299 && raceType <= 305)
        {
            return voiceLizardman;
        }

        if (raceType >= 399 && raceType <= 405)
        {
            return voiceOgre;
        }

        if (raceType >= 499 && raceType <= 505)
        {
            return voiceImp;
        }

        if (raceType >= 599 && raceType <= 605)
        {
            return voiceSkeleton;
        }

        if (raceType >= 699 && raceType <= 705)
        {
            return voiceLion;
        }

        if (raceType >= 799 && raceType <= 805)
        {
            return voiceWolf;
        }

        if (raceType >= 899 && raceType <= 909)
        {
            return voiceCat;
        }

        if (raceType >= 999 && raceType <= 1006)
        {
            return voiceGirin;
        }

        if (raceType >= 1099 && raceType <= 1105)
        {
            return voicePenguin;
        }

        if (raceType >= 1199 && raceType <= 1205)
        {
            return voiceMurloc;
        }

        if (raceType >= 1299 && raceType <= 1305)
        {
            return voiceYeti;
        }

        if (raceType >= 1399 && raceType <= 1405)
        {
            return voiceMonkey;
        }

        if (raceType >= 1499 && raceType <= 1512)
        {
            return voiceElFemale;
        }

        if (raceType >= 2099 && raceType <= 2110)
        {
            return voiceElMale;
        }

        if (raceType >= 1599 && raceType <= 1605)
        {
            return voicePanda;
        }

        if (raceType >= 1699 && raceType <= 1705)
        {
            return voiceTurtle;
        }

        if (raceType >= 1799 && raceType <= 1805)
        {
            return voiceMinotaur;
        }

        if (raceType >= 1899 && raceType <= 1905)
        {
            return voiceVineFemale;
        }

        if (raceType >= 1999 && raceType <= 2005)
        {
            return voiceVineMale;
        }

        if (raceType >= 2199 && raceType <= 2205)
        {
            return voiceFennecFox;
        }

        if (raceType == 2300)
        {
            return voiceClbe;
        }


        if (raceType == 2301)
        {
            return voiceLive;
        }

        // Ids above 100000 are matched one by one, and some reuse groups that lower ranges already
        // use, such as Ogre and the two Vine groups.
        if (raceType == 101600 || raceType == 101601)
        {
            return voiceOgre;
        }

        if (raceType == 101701)
        {
            return voiceVineFemale;
        }
        if (raceType == 101700)
        {
            return voiceVineMale;
        }

        if (raceType == 102000 || raceType == 102001 || raceType == 102002 || raceType == 102003 || raceType == 102004 || raceType == 102005)
        {
            return voiceDevilCow;
        }

        if (raceType == 102100 || raceType == 102101 || raceType == 102102 || raceType == 102103 || raceType == 102104 || raceType == 102105)
        {
            return voiceGremlin;
        }

		// Tested last although its ids lie below the 100000-plus ones; this is harmless because it
		// overlaps no other range.
		if (raceType >= 2499 && raceType <= 2501)
		{
			return	voicePig;
		}

        return null;
    }
}
