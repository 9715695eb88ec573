/*
 * Exposes an enum's values as an enumerable sequence and as a looping cursor. GetNext advances one
 * enumerator created in the constructor. When it runs past the last value, GetNext resets it and
 * returns the first value. A foreach uses a separate enumerator and leaves the cursor where it
 * was.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VallaTra.Utils
{
    public class EnumGenerator<T> : IEnumerable<T>
    {
        private readonly IEnumerable<T> enumValues;
        private readonly IEnumerator<T> enumEnumerator;

        public EnumGenerator()
        {
            this.enumValues = this.GetEnumValues();
            this.enumEnumerator = this.enumValues.GetEnumerator();
        }

        private IEnumerable<T> GetEnumValues()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
        public IEnumerator<T> GetEnumerator()
        {
            return this.enumValues.GetEnumerator();
        }

        public T GetNext()
        {
            // For a two-value enum On, Off, successive calls give On, Off, On, Off.
            var result = this.enumEnumerator.MoveNext();
            if (!result)
            {
                this.enumEnumerator.Reset();
                this.enumEnumerator.MoveNext();
            }
            return this.enumEnumerator.Current;
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
