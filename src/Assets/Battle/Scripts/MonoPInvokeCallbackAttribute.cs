/// <summary>
/// Attribute whose constructor takes a System.Type and keeps it in a private field.
/// </summary>
public class MonoPInvokeCallbackAttribute : System.Attribute {
	private System.Type type;

	public MonoPInvokeCallbackAttribute(System.Type t) {
		type = t;
	}
}
