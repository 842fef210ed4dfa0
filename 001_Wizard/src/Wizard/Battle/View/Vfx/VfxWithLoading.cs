/*
 * Runs a loading vfx, then a main vfx. Play starts the loading part, or starts main at once when
 * loading reports empty, as NullVfx does. Each Update advances loading until it ends, starts main
 * on the next update, and afterwards advances main. IsEnd needs both parts ended.
 * VfxWithLoadingSequential gathers loaders into one parallel player and main steps into one
 * sequential player, and can split another VfxWithLoading between the two.
 */
using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
    public class VfxWithLoading : VfxBase
    {
        protected VfxWithLoading()
        {
        }

        protected VfxWithLoading(VfxBase loadingVfx, VfxBase mainVfx)
        {
            LoadingVfx = loadingVfx;
            MainVfx = mainVfx;
        }

        public virtual VfxBase LoadingVfx { get; private set; }
        public virtual VfxBase MainVfx { get; private set; }
        protected virtual bool HasMainVfxStartedPlaying { get; private set; }

        public override bool IsEnd
        {
            get { return LoadingVfx.IsEnd && MainVfx.IsEnd; }
        }

        public override void Play()
        {
            base.Play();
            if (LoadingVfx.IsVfxNonEmpty())
            {
                LoadingVfx.Play();
            }
            else
            {
                StartPlayingMainVfx();
            }
        }

        /// <summary>
        /// Main starts one update after loading ends. If loading ends inside update 3, update 4
        /// only calls MainVfx.Play, and main first receives Update in update 5.
        /// </summary>
        public override void Update(float dt, List<IEffectVfx> effectVfxList)
        {
            base.Update(dt, effectVfxList);
            if (!LoadingVfx.IsEnd)
            {
                LoadingVfx.Update(dt, effectVfxList);
            }
            else if (HasMainVfxStartedPlaying)
            {
                MainVfx.Update(dt, effectVfxList);
            }
            else
            {
                StartPlayingMainVfx();
            }
        }

        private void StartPlayingMainVfx()
        {
            HasMainVfxStartedPlaying = true;
            MainVfx.Play();
        }

        public static VfxWithLoading Create(VfxBase loadingVfx, VfxBase mainVfx)
        {
            return new VfxWithLoading(loadingVfx, mainVfx);
        }

        /// <summary>
        /// Uses NullVfx as the loader; because it reports empty, Play starts the main vfx at once.
        /// </summary>
        public static VfxWithLoading Create(VfxBase mainVfx)
        {
            return new VfxWithLoading(NullVfx.GetInstance(), mainVfx);
        }
    }

    /// <summary>
    /// A wrapper vfx of SequentialVfxPlayer
    /// Playing a series of Vfx after loading has completed
    /// </summary>
    public class VfxWithLoadingSequential : VfxWithLoading
    {
        /// <summary>
        /// Loaders registered here share one parallel player, and main steps share one sequential
        /// player.
        /// </summary>
        readonly ParallelVfxPlayer _parallelLoadingVfx = ParallelVfxPlayer.Create();
        readonly SequentialVfxPlayer _sequentialMainVfx = SequentialVfxPlayer.Create();

        protected VfxWithLoadingSequential()
        {
        }

        /// <summary>
        /// Every vfx given here goes into the main sequence; no loaders are added.
        /// </summary>
        protected VfxWithLoadingSequential(params VfxBase[] vfxCollection)
        {
            foreach (var vfx in vfxCollection)
            {
                RegisterToMainVfx(vfx);
            }
        }

        /// <summary>
        /// These overrides make the base Play, Update and IsEnd work on the two players; the base
        /// property setters are never used here.
        /// </summary>
        public override VfxBase LoadingVfx
        {
            get { return _parallelLoadingVfx; }
        }

        public override VfxBase MainVfx
        {
            get { return _sequentialMainVfx; }
        }

        /// <summary>
        /// Returns true, so once loading ends, Update goes straight to updating the main sequence
        /// instead of calling StartPlayingMainVfx.
        /// </summary>
        protected override bool HasMainVfxStartedPlaying
        {
            get { return true; }
        }

        public void RegisterToLoadingVfx(VfxBase vfxToRegister)
        {
            _parallelLoadingVfx.Register(vfxToRegister);
        }

        public void RegisterToMainVfx(VfxBase vfxToRegister)
        {
            _sequentialMainVfx.Register(vfxToRegister);
        }

        /// <summary>
        /// Splits another VfxWithLoading: its loader joins the shared parallel loading and its main
        /// vfx joins the sequence. Its loading therefore runs alongside the other loaders, and the
        /// main sequence is updated only after all of that loading has ended.
        /// </summary>
        public void RegisterVfxWithLoading(VfxWithLoading vfxWithLoadingToRegister)
        {
            _parallelLoadingVfx.Register(vfxWithLoadingToRegister.LoadingVfx);
            _sequentialMainVfx.Register(vfxWithLoadingToRegister.MainVfx);
        }

        public static VfxWithLoadingSequential Create(params VfxBase[] mainVfxCollection)
        {
            return new VfxWithLoadingSequential(mainVfxCollection);
        }
    }
}
