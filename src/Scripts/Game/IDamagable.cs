/*
 * Contract for anything with a world position that can take damage, with the damaging object
 * passed along.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public interface IDamagable
    {
        Vector3 Position { get; }
        void GetHit(IDamagable damager, float damage);
    }
}
