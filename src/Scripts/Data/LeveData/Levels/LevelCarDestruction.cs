/*
 * Car-destruction goal. While listening, it counts car-destroyed events from the GameState and
 * tells that state the level is finished once the count reaches the configured target.
 */
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Car Destruction Data", menuName = "Data/Level Data/ Level Car Destruction", order = 3)]
    public class LevelCarDestruction : Level
    {
        [SerializeField] private int needDestroyedCars;
        [ReadOnly, SerializeField] private int destroyedCars;
        private GameState state;


        public override void Listen(GameState state)
        {
            this.state = state;
            // The counter lives on the asset, so it is zeroed each time a run starts listening.
            destroyedCars = 0;
            state.CarDestroyed += OnCarDestroyed;
        }

        public override void Unlisten()
        {
            // Uses the state stored by Listen, so it must be called after Listen.
            state.CarDestroyed -= OnCarDestroyed;
        }

        private void OnCarDestroyed()
        {
            destroyedCars++;
            if (destroyedCars >= needDestroyedCars)
            {
                state.LevelFinished();
            }
        }
        public override bool RefreshGameInfo => true;
        public override string GetLevelInfo() => Singleton<LocalizationService>.Instance.GetTextByKey("cars") + ": " + destroyedCars + "/" + needDestroyedCars;
    }
}
