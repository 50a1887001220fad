/*
 * Brain whose doThink override does nothing, so it selects no skill itself.
 */
namespace Core
{
    // 버프 하는 놈...
    public class Brain_Bard : Brain
	{
		public Brain_Bard()
		{
  
		}

		protected override void doThink()
		{
        }
  
    }

}
