namespace Core
{
    ///<summary>
    ///종족 타입.
    ///</summary>
    public enum MonsterRaceType
    {
        /// <summary>
        /// Races up to Group_Last sit in numbered blocks. Group_X is one below the first member and
        /// GroupEnd_X is one past the last, so a member lies strictly between them. Example:
        /// Group_WoodMan 199 &lt; AxeWoodMan 201 &lt; GroupEnd_WoodMan 205. AllRace is -1, below
        /// every block.
        /// </summary>
        AllRace = -1,

        //////////////////////////
        //상위 종족.

        Start = 0,

        /// <summary>
        /// Start, Group_Goblin and Goblin all equal 0, so this start marker is the first member
        /// itself. In the other groups the marker is one below it. Where several names share one
        /// value, ToString may return any of them.
        /// </summary>
        Group_Goblin = 0,
        Goblin = 0,             //고블린
        /// <summary>
        /// The members from here take implicit values, CleverGoblin 1 through RoyalGoblin 5.
        /// Inserting a name mid-list renumbers every later member and GroupEnd_Goblin.
        /// </summary>
        CleverGoblin,           //영리한 고블린
        FighterGoblin,          //싸움꾼 고블린
        DogToothGoblin,         //송곳니 고블린
        GaekoGobilin,           //객사 고블린
        RoyalGoblin,            //왕국 고블린
        /// <summary>
        /// GroupEnd_Goblin is 6, one past RoyalGoblin.
        /// </summary>
        GroupEnd_Goblin,

        /// <summary>
        /// Group_MaskMan is 99, so RunMaskMan is 100 and GreenMaskMan 105, and the implicit chain
        /// puts GroupEnd_MaskMan at 106.
        /// </summary>
        Group_MaskMan = 99,
        RunMaskMan,             //달리는 마스크맨
        ColdMaskMan,            //차가운 마스크맨
        MaskMan,                //마스크맨
        SecretMaskMan,          //비밀의 마스크맨
        LoveMaskMan,            //사랑의 마스크맨
        GreenMaskMan,           //초록 마스크맨
        GroupEnd_MaskMan,

        Group_WoodMan = 199,
        /// <summary>
        /// Each block spans a hundred values, so a group holds at most 99 members (x00 to x98)
        /// before its end marker would reach the next group's start.
        /// </summary>
        WoodMan = 200,          //우드맨
        AxeWoodMan,             //도끼 우드맨
        SolidWoodMan,           //단단한 우드맨
        LeafWoodMan,            //나뭇잎 우드맨
        OldWoodMan,             //늙은 우드맨
        GroupEnd_WoodMan,

        Group_LizardMan = 299,
        NoviceLizardMan = 300,  //풋내기 리자드
        BraveLizardMan,         //용감한 리자드
        FireLizardMan,          //불 리자드
        ToughLizardMan,         //강인한 리자드
        KingLizardMan,          //왕 리자드
        GroupEnd_LizardMan,

        Group_Ogre = 399,
        RedOgre = 400,          //빨간 오거
        BlindOgre,              //장님 오거
        DesertOgre,             //사막 오거
        BlackOgre,              //검은 오거
        BigShoulderOgre,        //넓은 어깨 오거
        GroupEnd_Ogre,

        Group_Imp = 499,
        RedImp = 500,           //빨간 임프
        WhiteImp,               //하얀 임프
        YoungImp,               //어린 임프
        DarkImp,                //어둠의 임프
        GoldImp,                //황금 임프
        GroupEnd_Imp,

        Group_Skeleton = 599,
        Skeleton = 600,         //스켈레톤
        PoisonedSkeleton,       //중독된 스켈레톤
        KnightSkeleton,         //기사 스켈레톤
        BlackSkeleton,          //검은 스켈레톤
        DevilSkeleton,          //악귀 스켈레톤
        GroupEnd_Skeleton,

        Group_Lion = 699,
        CalmLion = 700,         //이성적인 라이온
        YoungLion,              //젊은 라이온
        RedLion,                //빨간 라이온
        BlackLion,              //검은 라이온
        LionKing,               //왕 라이온
        GroupEnd_Lion,

        Group_Wolf = 799,
        Wolf = 800,             //늑대
        LonelyWolf,             //외로운 늑대
        BlackWolf,              //검은 늑대
        RedWolf,                //붉은 늑대
        WhiteWolf,              //흰 늑대
        GroupEnd_Wolf,

        Group_Cat = 899,
        Cat = 900,              //고양이
        PrincessCat,            //공주 고양이
        RedCat,                 //붉은 고양이
        TigerCat,               //호랑이 고양이
        HunterCat,              //헌터 고양이
        WitchCat,               //마녀 고양이
        CatAlice,               //앨리스
        CatNadia,               //나디아
        CatPoisoner,            //독살자 고양이
        /// <summary>
        /// Cat runs from 900 to 908, so GroupEnd_Cat is 909.
        /// </summary>
        GroupEnd_Cat,

        Group_Girin = 999,      //기린
        TroubleMakerGirin = 1000,   //말썽쟁이 기린
        ChicGirin,              //멋부리는 기린
        OutsiderGirin,          //이방인 기린
        KingdomGirin,           //왕국 기린
        BetrayGirin,            //배신자 기린
        ForestGirin,            //숲 기린
        GroupEnd_Girin,

        Group_Penguin = 1099,
        RedPenguin = 1100,      //빨간 펭귄
        IcePenguin,             //얼음 펭귄
        StrictPenguin,          //엄격한 펭귄
        SnowFlowerPenguin,      //눈꽃 펭귄
        GoldPenguin,            //황금펭귄
        GroupEnd_Penguin,

        Group_Murloc = 1199,
        TongTongMurloc = 1200,  //통통 머록
        GloomyMurloc,           //우울한 머록
        SonicMurloc,            //소닉 머록
        NinjaMurloc,            //닌자 머록
        TechMurloc,             //테크 머록
        GroupEnd_Murloc,

        Group_Yeti = 1299,
        NinjaYeti = 1300,       //닌자 예티
        /// <summary>
        /// Yeti is pinned to 1301, one after NinjaYeti at 1300. The rest follow implicitly, up to
        /// GroupEnd_Yeti at 1305.
        /// </summary>
        Yeti = 1301,            //예티
        FriendlyYeti,           //착한 예티
        CaptainYeti,            //대장 예티
        TyrantYeti,             //폭군 예티
        GroupEnd_Yeti,

        Group_Monkey = 1399,
        ThiefMonkey = 1400,     //도둑 원숭이
        ThiefCapMonkey = 1401,  //도둑 대장 원숭이
        GeneralMonkey = 1402,   //장군 원숭이
        Sonokong = 1403,        //손오공
        ChiuMonkey = 1404,      //츄
        GroupEnd_Monkey,

        Group_El = 1499,
        RineEl = 1500,          //라인
        MartanaEl = 1501,       //마르타나
        IrisEl = 1502,          //아이리스
        LilyEl = 1503,          //릴리
        MayEl = 1504,           //메이
        ChristinaEl = 1505,     //크리스티나
        YeonHwaEl = 1506,       //연화
        SeolRanEl = 1507,       //설란
        NicoleEl = 1508,        //니콜
        RebecaEl = 1509,        //레베카
        MarnesEl = 1510,        //마네스
        BellonaEl = 1511,       //벨로나
        /// <summary>
        /// GroupEnd_El is 1512, one past BellonaEl at 1511.
        /// </summary>
        GroupEnd_El,

        Group_Panda = 1599,
        MulangPanda = 1600,         //무랑판다
        FatPanda = 1601,            //뚱뚱한 판다
        PolicePanda = 1602,         //경찰 판다
        BadPolicePanda = 1603,      //나쁜 경찰 판다
        SniperPanda = 1604,         //저격 판다
        GroupEnd_Panda,

        Group_Turtle = 1699,
        SlowTurtle = 1700,      //느린 거북이
        Turtle = 1701,          //거북이
        NinjaTurtle = 1702,     //닌자 거북이
        BlackTurtle = 1703,     //검은 거북이
        MasterTurtle = 1704,    //거북스승
        GroupEnd_Turtle,

        Group_Minotaur = 1799,
        Minota = 1800,          //미노타
        TimidMinota = 1801,     //겁쟁이 미노타
        PowerMinota = 1802,     //힘센 미노타
        BigHornMinota = 1803,   //큰 뿔 미노타
        Kujata = 1804,          //쿠자타
        GroupEnd_Minotaur,

        Group_VineFemale = 1899,
        Vine_Celen = 1900,      //셀렌
        Vine_Oreas = 1901,      //오레아스
        Vine_Niobe = 1902,      //니오베
        Vine_Faito = 1903,      //파이토
        Vine_Constina = 1904,   //콘스티나
        GroupEnd_VineFemale,

        Group_VineMale = 1999,
        VineMale_Spiros = 2000,     //스피로스
        VineMale_Klhocla = 2001,    //클로클라
        VineMale_Mirukhan = 2002,   //미루칸
        VineMale_Killan = 2003,     //킬란
        VineMale_Marus = 2004,      //마루스
        GroupEnd_VineMale,

        Group_ElMale = 2099,
        RobinHoodEl = 2100,     //로빈
        GilbertEl = 2101,       //길버트
        VioletHairEl = 2102,    //바이올렛
        BeardEl = 2103,         //수염
        ChangChenEl = 2104,     //장천
        CloverEl = 2105,        //클로버
        BlackerEl = 2106,       //블랙
        MachunRangEl = 2107,    //마춘랑
        NicolasEl = 2108,       //니콜라스
        ChicaKuEl = 2109,         //치카쿠
        GroupEnd_ElMale,

        Group_FennecFox = 2199,
        NoviceFox = 2200,           //풋내기 폭스
        TravelerFox = 2201,         //방랑자 폭스
        FelonFox = 2202,            //도둑 폭스
        CaptainFox = 2203,          //대장 폭스
        KingdomFox = 2204,          //왕국 폭스
        GroupEnd_FennecFox,

        Group_Human = 2299,
        HumanClbe = 2300,           //Clbe
        HumanLive = 2301,           //Live
        HumanVerna = 2302,          //Verna
        HumanFireCrusader = 2303,   //FireCrusader
        HumanLightningCrusader = 2304, // LightningCrusader
        HumanIsis = 2305,               //Isis
        HumanNico = 2306,               //Nico
        HumanMiho = 2307,               //Miho
        HumanKana = 2308,               //Kana
        GroupEnd_Human,

        Group_Owl = 2399,
        BlackOwl = 2400,            // 검은 부엉이
        /// <summary>
        /// A single-member group still takes an end marker: GroupEnd_Owl is 2401.
        /// </summary>
        GroupEnd_Owl,

        Group_Pig = 2499,
        PigChichi = 2500,           //치치
        GroupEnd_Pig,

        Group_Viking = 2599,
        VikingOlav = 2600,          //올라브
        GroupEnd_Viking,

        /// <summary>
        /// The 2700 block is unused. From here, end markers are named Group_XEnd and given explicit
        /// values, still one past the last member, e.g. Group_CleopatraEnd 2803 after Cleo_Queen
        /// 2802.
        /// </summary>
        Group_Cleopatra = 2799,
        Cleo_Ribi = 2800,           //리비
        Cleo_Roca = 2801,           //로카
        Cleo_Queen = 2802,          //여왕
        Group_CleopatraEnd = 2803,

        Group_Indian = 2899,
        Indian_Apache = 2900,       // 아파치
        Indian_Mohawk = 2901,       // 모호크
        Group_IndianEnd = 2902,

        Group_IndianGirl       = 2999,
        IndianGirl_Hopi        = 3000,      // 호피
        IndianGirl_Seneca      = 3001,      // 세네카
        IndianGirl_Zuni        = 3002,      // 주니
        Group_IndianGirlEnd    = 3003,

        Group_Mermaid       = 3099,
        Mermaid_Clara       = 3100,         // 클라라
        Mermaid_Cystal      = 3101,         // 크리스탈
        Mermaid_Rylke       = 3102,         // 릴케
        Mermaid_Modris      = 3103,         // 모드리스
        Group_MermaidEnd    = 3104,

        Group_Witch       = 3199,
        Witch_Sally      = 3200,         // 샐리
        Witch_Danbi      = 3201,         // 단비
        Witch_Summer      = 3202,        // 써머
        Group_WitchEnd    = 3203,

        Group_Pirate         = 3299,
        Pirate_Hook          = 3300,     // 훅
        Pirate_Calico        = 3301,     // 캘리코
        Group_PirateEnd      = 3302,

        Group_PirateGirl           = 3399,
        PirateGirl_AnnBonny        = 3400,   // 앤 보니
        PirateGirl_MaryRead        = 3401,   // 메리 리드
        Group_PirateGirlEnd        = 3402,

        /// <summary>
        /// Group_Last equals Group_PirateGirlEnd (3402), so appending a group means moving it to
        /// the new end marker. DarkGod at 3500 lies above it, outside every group range.
        /// </summary>
        Group_Last = 3402,
        /// <summary>
        /// 다크 갓
        /// </summary>
        DarkGod = 3500,

        //신 종족.
        LittleMalabu = 100000,              //꼬마 말라부
        /// <summary>
        /// New races start at 100000, with LittleMalabu, in blocks of 100 per family. They carry no
        /// group markers until Group_WildSlime.
        /// </summary>
        BigBrotherMalabu = 100001,          //큰형 말라부
        BigShoulderMalabu = 100002,         //넓은 어깨 말라부
        DotMalabu = 100003,                 //점박이 말라부
        IceMalabu = 100004,                 //얼음 말라부
        SkullMalabu = 100005,               //해골 말라부

        LittleGurkha = 100100,              //꼬마 구르카
        CaptainGurkha = 100101,             //대장 구르카
        FlyGurkha = 100102,                 //공중 구르카
        IceGurkha = 100103,                 //얼음 구르카
        DarkGurkha = 100104,                //어두운 구르카

        KrakFlower = 100200,                //크랙 꽃
        DesertKrakFlower = 100201,          //사막 크랙 꽃
        IceKrakFlower = 100202,             //얼음 크랙 꽃
        DarkKrakFlower = 100203,            //검은 크랙 꽃

        TreasureLucho = 100300,             //보물 루쵸
        RedHoodLucho = 100301,              //붉은 두건 루쵸
        DesertLucho = 100302,               //사막 루쵸
        NoviceLucho = 100303,               //풋내기 루쵸
        DarkLucho = 100304,                 //어둠의 루쵸
        IceLucho = 100305,                  //얼음 루쵸

        MildAlkro = 100400,                 //온순한 알크로
        BigHornAlkro = 100401,              //뿔 알크로
        IceAlkro = 100402,                  //얼음 알크로
        PoisonAlkro = 100403,               //독 알크로
        DarkAlkro = 100404,                 //어둠의 알크로 

        PoisonSan = 100500,                 //독산
        FireSan = 100501,                   //화산
        IceSan = 100502,                    //빙산
        DarkSan = 100503,                   //암산
        DarkHighSan = 100504,               //검은 고산
        HolySan = 100505,                   //성산
        HolyHighSan = 100506,               //성스러운 고산
        IceHighSan = 100507,                //얼음 고산

        BukenFly = 100600,                  //부켄 파리
        FireBukenFly = 100601,              //불붙은 부켄파리
        PoisonBukenFly = 100602,            //독성 부켄 파리
        LightningBukenFly = 100603,         //번개 부켄파리
        IceBukenFly = 100604,               //얼음 부켄 파리

        LittleBoar = 100700,                //꼬마 멧돼지
        IceBoar = 100701,                   //얼음 멧돼지
        MammothBoar = 100702,               //매머드 멧돼지
        LightningBoar = 100703,             //번개 멧돼지
        PassionBoar = 100704,               //열정적인 멧돼지

        IceMula = 100800,                   //얼음 물라
        DesertMula = 100801,                //사막 물라
        LightningMula = 100802,             //번개 물라
        FireMula = 100803,                  //화염 물라

        NakWyvern = 100900,                 //낙와이번
        FireNakWyvern = 100901,             //불타는 낙와이번
        LightningNakWyvern = 100902,        //번개 낙와이번
        IceNakWyvern = 100903,              //얼음 낙와이번
        PoisonNakWyvern = 100904,           //독성 낙와이번

        FireSpirit = 101000,                 //불 정령
        PureFireSpirit = 101001,             //정수 불 정령
        IceSpirit = 101002,                 //얼음 정령
        DarkSpirit = 101003,                //어둠 정령
        PoisonSpirit = 101004,              //독성 정령
        PureLightningSpirit = 101005,       //정수 번개 정령
        HolySpirit = 101006,                //성스러운 정령

        Cutmill = 101100,                   //컷밀
        FireCutmill = 101101,               //불 컷밀
        ThunderCutmill = 101102,            //번개 컷밀
        IceCutmill = 101103,                //얼음 컷밀
        CapCutmill = 101104,                //컷밀캡

        FireSalamander = 101200,            //불도마뱀
        PowerSalamander = 101201,           //파워 도마뱀
        ThunderSalamander = 101202,         //번개도마뱀
        FireCapSalamander = 101203,         //불도마뱀캡
        IceSalamander = 101204,             //얼음 도마뱀

        IceWildMonkey = 101300,             //냉 야생 원숭이
        IceCapWildMonkey = 101301,          //냉 원숭이캡
        OldWildMonkey = 101302,             //늙은 야생원숭이
        GloveWildMonkey = 101303,           //글러브 원숭이
        FireWildMonkey = 101304,            //화염 원숭이
        PoisonWildMonkey = 101305,          //독성 원숭이

        FollowerJuraKi = 101400,            //쥬라기 팔로워
        CaptainJuraki = 101401,             //쥬라기 캡틴
        IronJuraki = 101402,                //강철 쥬라키
        MaskJuraki = 101403,                //가면 쥬라키
        HolyJuraki = 101404,                //신성 쥬라키
        CapHolyJuraki = 101405,             //신성 쥬라캡
        SkullJuraki = 101406,               //두개골 쥬라키

        Skeller = 101500,                   //스켈러
        LordSkeller = 101501,               //군주 스켈러

        DevilOgre = 101600,                 //악마 오우거
        AncientOgre = 101601,               //고대 오우거

        DarkVine = 101700,                  //어둠 바인
        DarkMagicVine = 101701,             //어둠 마법 바인
        KingVine = 101702,                  //왕 바인

        /// <summary>
        /// Group markers resume here at x99, one below the first member. These groups have no end
        /// marker, so the next group's start is the only upper bound.
        /// </summary>
        Group_WildSlime = 101799,            //슬라임 범위
        NoviceSlime = 101800,               //야생 슬라임
        IceSlime = 101801,                  //얼음 슬라임
        FireSlime = 101802,                 //불타는 슬라임
        PoisonSlime = 101803,               //독 슬라임
        LightningSlime = 101804,            //번개 슬라임
        GuardianSlime = 101805,             //수호 슬라임
        QueenSlime = 101806,                //퀸 슬라임

        Group_Arikan = 101899,              //아리칸 범위
        DarkArikan = 101900,                //암흑 아리칸
        LightningArikan = 101901,           //번개 아리칸
        FireArikan = 101902,                //화염 아리칸
        HolyArikan = 101903,                //신성 아리칸
        IceArikan = 101904,                 //얼음 아리칸
        PoisonArikan = 101905,              //독 아리칸

        Group_DevilCow = 101999,            //악마소 범위
        DarkDevilCow = 102000,              //암흑 악마소
        LightningDevilCow = 102001,         //번개 악마소
        FireDevilCow = 102002,              //화염 악마소
        HolyDevilCow = 102003,              //신성 악마소
        IceDevilCow = 102004,               //얼음 악마소
        PoisonDevilCow = 102005,            //독 악마소

        Group_Gremlin = 102099,             //그렘린 범위
        DarkGremlin = 102100,               //암흑 그렘린
        LightningGremlin = 102101,          //번개 그렘린
        FireGremlin = 102102,               //화염 그렘린
        HolyGremlin = 102103,               //신성 그렘린
        IceGremlin = 102104,                //얼음 그렘린
        PoisonGremlin = 102105,             //독 그렘린


        /////////////////////////
        //보스 몬스터 타입

        DotMalabu_BOSS = 200003,            //점박이 말라부 보스몹
        /// <summary>
        /// Each boss value is its base race plus 100000. For example, DotMalabu 100003 becomes
        /// DotMalabu_BOSS 200003, and DarkKrakFlower 100203 becomes 200203.
        /// </summary>
        DarkKrakFlower_BOSS = 200203,       //검은 크랙꽃 보스몹
        BigHornAlkro_BOSS = 200401,         //뿔 알크로  보스몹
        DarkSan_BOSS = 200503,              //암산  보스몹
        LightningNakWyvern_BOSS = 200902,   //번개 낙와이번  보스몹
        PureLightningSpirit_BOSS = 201005,  //정수 번개 정령  보스몹
        IceCutmill_BOSS = 201103,           //얼음 컷밀  보스몹
        IceCapWildMonkey_BOSS = 201301,     //냉 원숭이캡  보스몹
        OldWildMonkey_BOSS = 201302,        //늙은 야생 원숭이  보스몹
        CapHolyJuraki_BOSS = 201405,        // 신성 쥬라캡 보스몹
        NoviceSlime_BOSS = 201800,          // 야생 슬라임 보스몹
        IceSlime_BOSS = 201801,             // 얼음 슬라임 보스몹
        FireSlime_BOSS = 201802,            // 불타는 슬라임 보스몹
        DarkArikan_BOSS = 201900,           // 암흑 아리칸 보스몹
        FireDevilCow_BOSS = 202002,         // 화염 악마소 보스몹
        IceDevilCow_BOSS = 202004,          // 얼음 악마소 보스몹
        PoisonDevilCow_BOSS = 202005,       // 독 악마소 보스몹
        LightningGremlin_BOSS = 202101,     // 번개 그렘린 보스몹
        PoisonGremlin_BOSS = 202105,        // 독 그렘린 보스몹

        /// <summary>
        /// One past the highest boss, PoisonGremlin_BOSS 202105, so every value declared above lies
        /// below it.
        /// </summary>
        Max_NormalWildMob       = 202106,

        //레이드 야생몹
        Burtren             = 600000,
        /// <summary>
        /// Raid races begin at 600000 with Burtren, and Max_RaidWildMob is one past Golem.
        /// </summary>
        Golem               = 600001,

        Max_RaidWildMob     = 600002,

        //세계 보스 야생몹
        Dragon              = 700000,   //드래곤
        /// <summary>
        /// Same pattern: Dragon 700000, Balrog 700001, Max_WorldBossMob 700002.
        /// </summary>
        Balrog              = 700001,   //발록

        Max_WorldBossMob    = 700002,

        // 강화 던전 - 코볼트
        Strengthen_Kobolt_G1 = 900000,   // 코볼트 1그룹
        /// <summary>
        /// Strengthen groups G1 to G3 run from 900000 to 900002, and Max_StrengthenMob is one past
        /// them.
        /// </summary>
        Strengthen_Kobolt_G2 = 900001,   // 코볼트 2그룹
        Strengthen_Kobolt_G3 = 900002,   // 코볼트 3그룹

        Max_StrengthenMob    = 900003,

        // 진급 던전 - 코볼트
        Evolution_Kobolt_G1 = 950000,   // 코볼트 1그룹
        /// <summary>
        /// Evolution groups G1 to G3 run from 950000 to 950002, and Max_EvolutionMob is one past
        /// them.
        /// </summary>
        Evolution_Kobolt_G2 = 950001,   // 코볼트 2그룹
        Evolution_Kobolt_G3 = 950002,   // 코볼트 3그룹

        Max_EvolutionMob    = 950003,
    }
}
