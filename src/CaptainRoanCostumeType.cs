// 캡틴 로안(NPC) 초상화의 의상. Operator_Roan_Cos01 ~ 06 스프라이트 순서.
public enum CaptainRoanCostumeType
{
	Default = 0,
	Formal,
	Easter,
	Halloween,
	Summer,
	Xmas,
}
