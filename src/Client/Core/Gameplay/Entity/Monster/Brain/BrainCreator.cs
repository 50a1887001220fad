namespace Core
{
    // 몬스터 역할에 맞는 브레인을 만든다.
    public static class BrainCreator
    {
        public static Brain create(Monster body)
        {
            Brain brain = createByRole(body.getInfo());
            brain.setBody(body);
            return brain;
        }

        private static Brain createByRole(MonsterInfo info)
        {
            // 소환 오브젝트
            MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(info.raceType);
            if (raceInfo != null && raceInfo.isProp)
            {
                return new Brain_Prop();
            }

            switch ((MonsterRoleType)info.roleType)
            {
                case MonsterRoleType.Healer:
                case MonsterRoleType.NewHealer:
                    return new Brain_Healer();
                case MonsterRoleType.Bard:
                    return new Brain_Bard();
                case MonsterRoleType.Sniper:
                    return new Brain_Sniper();
                case MonsterRoleType.Archer:
                case MonsterRoleType.NewArcher:
                    return new Brain_Archer();
                case MonsterRoleType.Wizard:
                case MonsterRoleType.WizardImp:
                case MonsterRoleType.WhipMan:
                case MonsterRoleType.Summoner:
                    return new Brain_Wizard();
                case MonsterRoleType.Thief:
                    return new Brain_Thief();
                default:
                    return new Brain_Melee();
            }
        }
    }
}
