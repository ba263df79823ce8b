/*
 * Forwards to one System.Random created and seeded at construction. The methods are virtual so
 * subclasses can override the values they return.
 */
using System;
using Imagine.Interface.Factory;

namespace Uniject.Impl
{
    public class RandomFactory : IRandomFactory
    {
        public RandomFactory()
        {
        }

        private readonly Random _random = new Random();

        public virtual int Next(int max)
        {
            return _random.Next(max);
        }

        /// <summary>
        /// The upper bound is exclusive: Next(1, 7) returns 1 through 6. System.Random throws when
        /// min is greater than max.
        /// </summary>
        public virtual int Next(int min, int max)
        {
            return _random.Next(min, max);
        }

        public virtual double NextDouble()
        {
            return _random.NextDouble();
        }
    }
}
