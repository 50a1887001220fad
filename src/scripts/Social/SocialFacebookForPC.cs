using UnityEngine;

// PC 빌드의 페이스북 프로바이더. PC 에는 페이스북 SDK 가 없으므로 로그인되지 않은 상태로 남는다 (SocialProvider 기본 동작).
public class SocialFacebookForPC : SocialProvider {
}
