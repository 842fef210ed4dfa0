using UnityEngine;
using LitJson;

using Cute;
namespace Wizard
{
	/// <summary>
	/// Shared base for request parameter classes. Each task assigns one of its subclasses to
	/// Params.
	/// </summary>
	public class BaseParam : PostParams
	{
	}

}
