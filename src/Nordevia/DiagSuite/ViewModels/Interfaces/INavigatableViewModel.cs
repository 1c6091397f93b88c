namespace Nordevia.DiagSuite.ViewModels.Interfaces
{
	/// <summary>
	/// A page that can be shown as the current view; following Parent up to null gives the
	/// breadcrumb.
	/// </summary>
	public interface INavigatableViewModel
	{
		INavigatableViewModel Parent { get; }

		string NavigationName { get; }
	}
}
