/// <summary>
/// Declares no members; all behaviour comes from PopupBaseController.
/// </summary>
public class PopupMenuController : PopupBaseController
{
}
