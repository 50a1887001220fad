namespace Core {
    // 활동하기(Explorer) 맵 노드의 맵 종류. ExplorerModeMapNodeSchema.mapType 값.
    public enum ExplorerMapType
    {
        Normal = 0,
    }
}
