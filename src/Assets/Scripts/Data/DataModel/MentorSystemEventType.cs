namespace Core {
    // 멘토 시스템 메일 (MailType.MentorSystemEvent) 의 이벤트 타입.
    public enum MentorSystemEventType
    {
        MenteeGraduated = 1,            // 멘티 졸업
        MentoringContractCanceled = 2,  // 멘토링 계약 해지
        GoodTeacher = 3,                // 훌륭한 스승
    }
}
