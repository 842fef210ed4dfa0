/*
 * Vfx that starts an asynchronous group load of resource paths in its constructor and ends on the
 * first Update after the load-complete callback has set the flag. That same Update passes the
 * optional callback to Cute's Call helper before setting IsEnd. On completion the paths are also
 * appended to ResourcesManager.BattleListAssetPathList. ResourcePaths keeps the requested paths so
 * VfxMgr can list them in its loading log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Wizard.Battle.View.Vfx {

	public class WaitLoadResourceVfx : VfxBase {

		public List<string> ResourcePaths { get; private set; } = new List<string>();

		bool m_finishedResourcesLoading;
	    readonly Action m_callback;

		public WaitLoadResourceVfx(string resourcePath, Action callback = null) : base() {
			this.ResourcePaths.Add(resourcePath);
		    this.m_callback = callback;
			// Only the single-path constructor records this opening log step.
			OpeningVfx.OpenningLogStep = "WaitLoadResourceVfx" + resourcePath;
		    this.StartLoad(new []{resourcePath});
		}

		public WaitLoadResourceVfx(IEnumerable<string> resourcePathCollection, Action callback = null) {
			this.ResourcePaths.AddRange(resourcePathCollection);
			this.m_callback = callback;
		    this.StartLoad(resourcePathCollection);
		    
		}

	    void StartLoad(IEnumerable<string> resourcePathCollection) {
	        // The completion lambda sets the flag read by Update, and the paths are added to the
	        // battle asset list only once loading reports completion.
	        Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(resourcePathCollection.ToList(),() => {
	            this.m_finishedResourcesLoading = true;
	            Cute.Toolbox.ResourcesManager.BattleListAssetPathList.AddRange(resourcePathCollection.ToList());
	        },true);
	    }

		public override void Update(float dt, List<IEffectVfx> effectVfxList) {
			base.Update(dt, effectVfxList);

			// Until the load reports completion, each Update returns early and the vfx stays
			// unfinished.
			if(this.m_finishedResourcesLoading == false) {
				return;
			}

		    this.m_callback.Call();
			
			this.IsEnd = true;
		}

	} // class WaitLoadResourceVfx
}
