// file    : GridPos.cs
// purpose : 전투 월드의 그리드 좌표
public struct GridPos {
    public static readonly GridPos Zero = new GridPos(0, 0);

    public int x;
    public int y;

    public GridPos(int x, int y) {
        this.x = x;
        this.y = y;
    }

    // (-1, -1)처럼 그리드 밖을 가리키는 좌표
    public bool IsInvalid() {
        return x < 0 || y < 0;
    }
}
