namespace Core
{
    // 도둑
    public class Brain_Thief : Brain
	{
		public Brain_Thief()
		{
  
		}
  
    }

}
