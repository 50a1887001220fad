/// <summary>
/// Callback type for the mentor selection window, passing a select flag.
/// </summary>
public delegate void SelectMentorWindowCallback(bool select);
