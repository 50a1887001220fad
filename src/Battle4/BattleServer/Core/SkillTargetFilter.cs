namespace Core {
    // 스킬 대상 고르기 규칙. 후보마다 isInvalidTarget 으로 거르고, selectTarget 으로 비교값을 갱신하며 고른다.
    public abstract class SkillTargetFilter
    {
        protected Monster _body;

        public abstract bool isInvalidTarget(Skill skill, Monster target);

        public abstract bool selectTarget(Skill skill, Monster target, ref int compareParam, ref int compareSubParam);

        // 비교값 시작값. 기본은 작은 값을 찾는다.
        public virtual int getCompareParamIntialVal() {
            return 999999999;
        }

        public virtual int getCompareParamSubIntialVal() {
            return 0;
        }

        // 분노 상태면 분노를 건 놈을 먼저 노리나
        public virtual bool isPriorAggro() {
            return false;
        }
    }
}
