/*
 * Drives battle visual effects frame by frame. Immediate vfx run side by side in vfxList,
 * sequential vfx run one after another through a single SequentialVfxPlayer, and ended vfx that
 * are IEffectVfx move to effectVfxList so their effects keep updating until IsEffectEnd. Immediate
 * registration goes into a pending list that Update merges at its start. Update also watches for
 * stalls: a playing-tree snapshot is taken when nothing has ended for 5 seconds, and the same
 * non-empty tree 10 seconds after the last refresh is written once to the trace log together with
 * loading details. Dispose destroys any effects still held.
 */
using System.Collections.Generic;
using System;
using System.Text;

namespace Wizard.Battle.View.Vfx {
	public class VfxMgr {
		public VfxMgr() {
			// The flag is static and shared by all managers. Each new manager resets it, so the
			// null-vfx warning can be logged once again.
			isRegisteredVfxNull = false;
			this._lastVfxCheckTime = UnityEngine.Time.time; // fps低下を加味する為差分はこれで良し
			this._lastVfxTree = null;
			this._loggedString = null;
		}
		
		private static bool isRegisteredVfxNull;

		/// <summary>
		/// Immediate vfx currently being updated. Ended entries are removed at the end of each
		/// Update pass.
		/// </summary>
		private List<VfxBase> vfxList = new List<VfxBase>();

		/// <summary>
		/// Holds vfx registered since the last Update. Keeping them apart means registering during
		/// Update's loop never changes the list being enumerated.
		/// </summary>
		readonly List<VfxBase> addedVfxList = new List<VfxBase>();

		readonly SequentialVfxPlayer _sequentialVfxPlayer = SequentialVfxPlayer.Create();

		/// <summary>
		/// Effect vfx whose vfx has ended but whose effect may still be showing. UpdateEffect is
		/// called on them every frame until IsEffectEnd.
		/// </summary>
		private List<IEffectVfx> effectVfxList = new List<IEffectVfx>();

		private float _lastVfxCheckTime;
		/// <summary>
		/// Null means no snapshot has been taken since the last vfx ended. Non-null holds the tree
		/// text that later checks compare against.
		/// </summary>
		private string _lastVfxTree;
		private const float TIME_UNTIL_VFX_CHECK = 5f; // 5秒間変化なしならエフェクト一覧を記録
		private const float TIME_UNTIL_VFX_LOG = 10f; // 10秒間変化なしならliveログにエフェクト一覧出力
		/// <summary>
		/// The tree text already written to the log, so the same stall is logged only once even as
		/// the comparison keeps matching.
		/// </summary>
		private string _loggedString;
		private const int VfxListMaxStrLength = 50;
		public virtual void Update(float dt) {
			// Pending vfx get their first Update in this frame. Vfx registered during the loop
			// below wait for the next frame.
			this.vfxList.AddRange(this.addedVfxList);
			this.addedVfxList.Clear();

			if (0 < this.vfxList.Count) {
				// Ended vfx are collected and removed after the loop, because removing from
				// vfxList inside the foreach would throw.
				var playEndVfxList = new List<VfxBase>();
				foreach (var vfx in this.vfxList) {
					vfx.Update(dt, effectVfxList);
					if (vfx.IsEnd) {
						playEndVfxList.Add(vfx);
						// エフェクトのみは表示順をsiblingで制御する必要があるため特殊にリストに保持しておく
						VfxMgr.CheckAndAddEffectVfxList(vfx, effectVfxList);
						_lastVfxCheckTime = UnityEngine.Time.time; // エフェクト一つ終了したので、時間をリフレッシュ
						_lastVfxTree = null;
					}
				}

				foreach (var vfx in playEndVfxList) {
					this.vfxList.Remove(vfx);
				}
			}

			// This runs for every effect vfx, including those whose owning vfx ended in earlier
			// frames. Finished ones are dropped right after.
			foreach (var vfx in effectVfxList) {
				vfx.UpdateEffect();
			}
			effectVfxList.RemoveAll(v => v.IsEffectEnd);

			// The sequential player is updated after the immediate vfx and shares the same effect
			// list.
			this._sequentialVfxPlayer.Update(dt, effectVfxList);

			// 定期的にエフェクトの階層を確認し、止まっている可能性があればLiveログ出力
			if(_lastVfxTree == null) {
				// Example: the last vfx ended at t=100. A snapshot is taken after t=105, and the
				// comparison runs after t=110. If it matches, the tree is logged and
				// _lastVfxCheckTime becomes about 110, so the next comparison comes after t=120.
				if(UnityEngine.Time.time - _lastVfxCheckTime > TIME_UNTIL_VFX_CHECK ) {
					// ステート中で、まだ再生してるものがない場合は、今のエフェクト一覧を記録しておく
					_lastVfxTree = GetPlayingVfxListString();
				}
			} else if(UnityEngine.Time.time - _lastVfxCheckTime > TIME_UNTIL_VFX_LOG ) {
				// 一覧取得
				var newPlayingStr = GetPlayingVfxListString();
				
				//空っぽで無く、前回の一覧と一致しているかチェック
				if(string.IsNullOrEmpty(newPlayingStr) == false && newPlayingStr == _lastVfxTree) {
					// Prevents accumulating the same stalled tree again on every 10-second check.
					if (_loggedString != newPlayingStr) {
						// 前回のエフェクトツリーと同じなら一定時間でログを蓄積
						LocalLog.AccumulateLastTraceLog("Vfx Locked :\n" + newPlayingStr);
						_loggedString = newPlayingStr;

						LoadVfxLog();
					}
				} else {
					// An empty or changed tree replaces the snapshot, restarting the comparison
					// from the new state.
					_lastVfxTree = newPlayingStr; // 違う場合は新規登録
				}
				
				_lastVfxCheckTime = UnityEngine.Time.time;
			}
		}

		/// <summary>
		/// Only the sequential player is cancelled. Immediate vfx and lingering effects keep
		/// running.
		/// </summary>
		public virtual void Cancel() {
			this._sequentialVfxPlayer.Cancel();
		}

		/// <summary>
		/// Destroys only the lingering effects. vfxList and the sequential player are left as they
		/// are.
		/// </summary>
		public void Dispose(){
			foreach(var vfx in effectVfxList){
				vfx.DestroyEffect();
			}
			effectVfxList.Clear();
		}

		/// <summary>
		/// Reflects only the sequential player. Immediate vfx and lingering effects do not delay
		/// it.
		/// </summary>
		public virtual bool IsEnd {
			get {
				return this._sequentialVfxPlayer.IsEnd;
			}
		}
		
		/// <summary>
		/// Play is called right after queuing. Any exception from Play is swallowed, so the vfx
		/// stays queued and is still updated next frame.
		/// </summary>
		public virtual void RegisterImmediateVfx<T>(T vfx) where T : VfxBase {
			// 予見時は本登録しない
			if (BattleMgrBase.IsForecast) {
				return;
			}

			this.addedVfxList.Add(vfx);
			try {
				vfx.Play();
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Only removes vfx still pending. One already merged into vfxList by an earlier Update
		/// stays there.
		/// </summary>
		virtual public void RemoveImmediateVfx(VfxBase vfx) {
			this.addedVfxList.Remove(vfx);
		}

		virtual public void RegisterSequentialVfx<T>(T vfx) where T : VfxBase {
			this._sequentialVfxPlayer.Register(vfx);
		}

		/// <summary>
		/// Called for each vfx as it ends. A null vfx triggers the warning at most once until the
		/// flag is reset, then fails the IEffectVfx cast and is ignored. The Contains check keeps
		/// each effect listed once.
		/// </summary>
		public static void CheckAndAddEffectVfxList(VfxBase vfx, List<IEffectVfx> effectVfxList){
			// vfxがnullかどうか
			if(vfx == null && isRegisteredVfxNull == false){
				isRegisteredVfxNull = true;
				LocalLog.AccumulateTraceLog("CAUTION! registered vfx is null!");
			}

			// 必要なエフェクトリストに積む
			var effectVfx = vfx as IEffectVfx;
			if(effectVfx == null) return;

			// 既に登録されているかどうか
			if(effectVfxList.Contains(effectVfx)) return;

			// 登録
			effectVfxList.Add(effectVfx);
		}

		//---------------------------------------------
		public List<string> GetSequentialVfxPlayerNames() {
			return _sequentialVfxPlayer.GetVfxNames();
		}
		public Queue<VfxBase> GetSequentialVfxQueues() {
			return _sequentialVfxPlayer.GetVfxQueue();
		}

		//---------------------------------------------
		// LiveLog用
		//---------------------------------------------
		public string GetPlayingVfxListString() {
			// The text is the current sequential vfx tree, followed by an "[ImmediateVfx]" section
			// only when vfxList yields any lines.
			var playingVfxString = string.Empty;

			// 整形の為の記録
			var hasChildList = new List<bool>();

			// 一番上のリスト追加
			hasChildList.Add(true);

			// vfxの再帰検索
			RecursiveAddPlayingVfxString(hasChildList, this._sequentialVfxPlayer.GetCurrentVfxAsList(), ref playingVfxString);

			// ImmivdiateVfxリスト
			var immediateVfxString = this.GetImmediateVfxListString();
			if(immediateVfxString != string.Empty) {
				playingVfxString = playingVfxString + "\n[ImmediateVfx]\n" + immediateVfxString;
			}

			return playingVfxString;
		}

		/// 複数の対象を待機してるImmivdiateVfxの取得
		public string GetImmediateVfxListString() {
			var retStr = string.Empty;

			// 整形の為の記録
			var hasChildList = new List<bool>();

			// 一番上のリスト追加
			hasChildList.Add(true);

			// Covers vfxList only. Vfx still pending in addedVfxList do not appear.
			RecursiveAddPlayingVfxString(hasChildList, vfxList, ref retStr);

			return retStr;
		}

		/// <summary>
		/// The type parameter is named Type, so inside this method that name refers to the
		/// argument, not System.Type. Each vfx is filtered by runtime "is" into a new list, and the
		/// pending list is not searched.
		/// </summary>
		public List<VfxBase> GetVfxList<Type>() {
			var retVfxList = new List<VfxBase>();

			for(var i = 0; i < vfxList.Count; ++i) {
				if(vfxList[i] is Type) {
					retVfxList.Add(vfxList[i]);
				}
			}
				
			return retVfxList;
		}

		//---------------------------------------------
		// 文字列生成系共通
		//---------------------------------------------
		string GetVfxName(VfxBase vfx) {
		    // Strips the namespace from the full type name, so "Wizard.Battle.View.Vfx.WaitVfx"
		    // becomes "WaitVfx".
		    var vfxTypeString = vfx.GetType().ToString();
		    var lastDotIndex = vfxTypeString.LastIndexOf('.');
		    if (0 <= lastDotIndex) {
		        vfxTypeString = vfxTypeString.Substring(lastDotIndex + 1);
		    }
			return vfxTypeString;
		}
		/// <summary>
		/// Builds one tree line. Each ancestor level draws "│" if it still has siblings to come, or
		/// two spaces if not, then "├" or "└" for this node. Example: an entry A is followed by a
		/// last sibling B, and B has one child C. The lines are "├A", "└B" and "  └C", because B's
		/// "└" sets its level to false.
		/// </summary>
		void RecursiveCommon(List<bool> hasChildList, VfxBase vfx, bool isLast, ref string result) {
			var fixForm = string.Empty;
			int turn = 0;
			// 上の階層構造を作る
			for(var i = 0; i < hasChildList.Count - 1; ++i) {
				var hasChild = hasChildList[i];
				if(hasChild) {
					fixForm += "│";
					++turn;
				} else {
					fixForm +=  "  "; // 空白二つ分
				}
			}

			if(0 < hasChildList.Count) {
				if(isLast) {
					fixForm += "└";
					++turn;

					// これで兄弟がいないとみなす
					hasChildList[hasChildList.Count - 1] = false;
				} else {
					fixForm += "├";
					++turn;
				}
			}

			// フォーマット+本体を結合
			fixForm += GetVfxName(vfx);

			result = result + fixForm + "\n";
		}

		//-------------------------------------------------
		// VfxLoadLog
		//-------------------------------------------------

		// AddVfx,AppendVfxで生成されたVfxのみに対応可能
		void LoadVfxLog(){
			// Collects every queued vfx and, separately, the current ones, each with their loading
			// sub-vfx. Nothing is logged unless the full log has content.
			var sbAllLog = new StringBuilder();
			var sbCurrentLog = new StringBuilder();
			var allVfxList = new List<VfxBase>();
			var currentVfxList = new List<VfxBase>();
			GetAllVfx(this._sequentialVfxPlayer.GetAllVfxAsList(), ref allVfxList);
			GetAllCurrentVfx(this._sequentialVfxPlayer.GetCurrentVfxAsList(), ref currentVfxList);
			for(int i = 0, max = allVfxList.Count; i < max; ++i){
				RecordAllLoadVfxLog(allVfxList[i], ref sbAllLog);
			}
			for(int i = 0, max = currentVfxList.Count; i < max; ++i){
				RecordAllLoadVfxLog(currentVfxList[i], ref sbCurrentLog);
			}

			if(string.IsNullOrEmpty(sbAllLog.ToString()) == false) {
				LocalLog.AccumulateLastTraceLog("VfxLoading : " + sbAllLog.ToString());
				// When both logs match, the current log is replaced by a short marker so the same
				// text is not logged twice.
				if(sbAllLog.ToString() == sbCurrentLog.ToString()){
					sbCurrentLog.Clear();
					sbCurrentLog.Append("equal to VfxLoading");
				}
				LocalLog.AccumulateLastTraceLog("CurrentVfxLoading : " + sbCurrentLog.ToString());
				LocalLog.RecordMemoryOnLastTurnLog();
			}
		}

		//全Vfx記録（途中経過も残す）
		void RecordAllLoadVfxLog(VfxBase vfx, ref StringBuilder loadingVfxListStr){
			// Records the vfx, then its LoadingVfx. From there it goes at most one more level:
			// either that loader's own LoadingVfx, or the direct members of a parallel loader.
			RecordLoadVfxLog(vfx, ref loadingVfxListStr);

			var vfxWithLoading = vfx as VfxWithLoading;
			if(vfxWithLoading == null) return;
			var loadingVfx = vfxWithLoading.LoadingVfx;
			if(loadingVfx == null) return;
			RecordLoadVfxLog(loadingVfx, ref loadingVfxListStr);

			var innerVfxWithLoading = loadingVfx as VfxWithLoading;
			if(innerVfxWithLoading != null){
				if(innerVfxWithLoading.LoadingVfx != null){
					RecordLoadVfxLog(innerVfxWithLoading.LoadingVfx, ref loadingVfxListStr);
				}
				return;
			}

			var parallel = loadingVfx as ParallelVfxPlayer;
			if(parallel != null){
				var paralleledVfxList = parallel.GetVfxList();
				for(int i = 0; i < paralleledVfxList.Count; ++i){
					RecordLoadVfxLog(paralleledVfxList[i], ref loadingVfxListStr);
				}
				return;
			}
		}

		void RecordLoadVfxLog(VfxBase vfx, ref StringBuilder loadingVfxListStr){
			// Type checks run in this order, and the first match wins. A WaitLoadVoiceResourceVfx
			// is logged through the WaitLoadResourceVfx branch with its acb path. Vfx of unlisted
			// types add nothing.
			var weevn = vfx as WaitLoadEffectAndSetSeVfx;
			if(weevn != null){
				loadingVfxListStr.Append(CreateLoadVfxLog("WaitLoadEffectAndSetSeVfx", weevn, weevn.FileName));
				return;
			}

			var wrv = vfx as WaitLoadResourceVfx;
			if(wrv != null){
				var paths = wrv.ResourcePaths;
				// One entry is logged per resource path, so a multi-path load gives several
				// entries.
				for(int i = 0; i < paths.Count; ++i){
					loadingVfxListStr.Append(CreateLoadVfxLog("WaitLoadResourceVfx", wrv, paths[i]));
				}
				return;
			}

			var ev = vfx as LoadAndPlayEffectVfx;
			if(ev != null){
				loadingVfxListStr.Append(CreateLoadVfxLog("LoadAndPlayEffectVfx", ev, ev.LoadFileName));
				return;
			}

			var swle = vfx as SkillBase.WaitEffectLoadVfx;
			if(swle != null){
				loadingVfxListStr.Append(CreateLoadVfxLog("WaitEffectLoadVfx", swle, swle.EffectPath));
				return;
			}
		}

		string CreateLoadVfxLog(string vfxName, VfxBase targetVfx, string loadingFilePath){
			var fixStr = (targetVfx.IsEnd == false) ? vfxName : vfxName + " isEnd";
			return fixStr + ":" + loadingFilePath + " ";
		}

		//全部記録（終わっているのは記録しない）
		void GetAllVfx(List<VfxBase> vfxList, ref List<VfxBase> result){
			// Depth-first with the parent added before its children. Nested sequential players
			// contribute all their vfx, and parallel players contribute their members.
			for(int i = 0; i < vfxList.Count; ++i){
				var vfx = vfxList[i];
				result.Add(vfx);

				var vfxSequential = vfx as SequentialVfxPlayer;
				if(vfxSequential != null){
					// 再帰的記録
					GetAllVfx(vfxSequential.GetAllVfxAsList(), ref result);
				}

				var vfxParallel = vfx as ParallelVfxPlayer;
				if(vfxParallel != null){
					GetAllVfx(vfxParallel.GetVfxList(), ref result);
				}
			}
		}
		void GetAllCurrentVfx(List<VfxBase> vfxList, ref List<VfxBase> result){
			// Top-level entries come from the current list, and a nested sequential player
			// contributes its current vfx. Below that first nesting level, traversal continues
			// through GetAllVfx.
			for(int i = 0; i < vfxList.Count; ++i){
				var vfx = vfxList[i];
				result.Add(vfx);

				var vfxSequential = vfx as SequentialVfxPlayer;
				if(vfxSequential != null){
					// 再帰的記録
					GetAllVfx(vfxSequential.GetCurrentVfxAsList(), ref result);
				}

				var vfxParallel = vfx as ParallelVfxPlayer;
				if(vfxParallel != null){
					GetAllVfx(vfxParallel.GetVfxList(), ref result);
				}
			}
		}

		//---------------------------------------------
		// LiveLog：再帰検索棟
		//---------------------------------------------
		void RecursiveAddPlayingVfxString(List<bool> hasChildList, List<VfxBase> vfxList, ref string result) {
			// The last index is treated as having no following sibling, which decides "└" versus
			// "├".
			for(var i = 0; i < vfxList.Count; ++i) {
				var vfx = vfxList[i];

				// 最後の要素なら次に要素はない -> 兄弟がいない
				// 配列の最後のかどうか
				var isLast = (i == vfxList.Count - 1);

				RecursiveCommon(hasChildList, vfx, isLast, ref result);

				if(vfx is SequentialVfxPlayer) {
					// A level is pushed for the children and popped afterwards, so hasChildList
					// depth always equals the nesting depth of the line being drawn.
					hasChildList.Add(true);
					RecursiveAddPlayingVfxString(hasChildList, ((SequentialVfxPlayer)vfx).GetCurrentVfxAsList(), ref result);
					hasChildList.RemoveAt(hasChildList.Count - 1);
				} else if(vfx is ParallelVfxPlayer) {
					hasChildList.Add(true);
					RecursiveAddPlayingVfxString(hasChildList, ((ParallelVfxPlayer)vfx).GetVfxList(), ref result);
					hasChildList.RemoveAt(hasChildList.Count - 1);
				}
			}
		}

		/// <summary>
		/// Calls End on every CanNotTouchCardVfx in vfxList. Vfx still pending in addedVfxList are
		/// not reached.
		/// </summary>
		public void ResetCanNotTouchCardVfx() {
			for(int i = 0; i < vfxList.Count; i++) {
				VfxBase vfx = vfxList[i];

				if(vfx is CanNotTouchCardVfx) {
					CanNotTouchCardVfx canNotTouchCardVfx = (CanNotTouchCardVfx)vfx;
					canNotTouchCardVfx.End();
				}
			}
		}
	}
}
