using UnityEngine;

namespace Wizard.UI.Profile
{
	/// <summary>
	/// One page of the profile screen, which shows one page at a time and tells every page of each
	/// change of the shown page number. A page coming into view runs its shown callback, a page
	/// leaving it runs its hidden callback, and each change runs the change callback where a page set one.
	/// </summary>
	public class Page : MonoBehaviour
	{
		public delegate void DelegatePage(bool isAnimate, int beforeClassId, int afterClassId);

		private DelegatePage _onShown;
		private DelegatePage _onHidden;
		private DelegatePage _onChange;
		private bool? _isShown;

		protected void SetCallback(DelegatePage onShown, DelegatePage onHidden, DelegatePage onChange = null)
		{
			this._onShown = onShown;
			this._onHidden = onHidden;
			this._onChange = onChange;
		}

		public void SetActive(bool isActive, bool isAnimate, int beforePageNo, int afterPageNo)
		{
			if (isActive != this._isShown)
			{
				this._isShown = isActive;
				DelegatePage callback = isActive ? this._onShown : this._onHidden;
				if (callback != null)
				{
					callback(isAnimate, beforePageNo, afterPageNo);
				}
			}
			if (this._onChange != null && beforePageNo != afterPageNo)
			{
				this._onChange(isAnimate, beforePageNo, afterPageNo);
			}
		}
	}
}
