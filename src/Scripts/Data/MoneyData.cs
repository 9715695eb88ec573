/*
 * Money asset whose setter raises MoneyChanged on every assignment, even an unchanged one, so
 * displays can refresh.
 */
using System;
using UnityEngine;

namespace VallaTra.Data
{
    [CreateAssetMenu(fileName = "Money Data", menuName = "Data/Money Data", order = 3)]
    public class MoneyData : ScriptableObject
    {
        [SerializeField] private int money;
        public System.Action MoneyChanged;
        public int Money
        {
            get => money;

            set
            {
                money = value;
                MoneyChanged?.Invoke();
            }
        }
    }
}
