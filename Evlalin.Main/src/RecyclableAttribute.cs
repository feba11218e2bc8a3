/*
 * Marks a class whose idle instances the factory keeps for reuse.
 */
using System;

namespace Evlalin.Main
{
    [AttributeUsageAttribute(AttributeTargets.Class)]
    public class RecyclableAttribute : Attribute
    {
        public RecyclableAttribute()
        {

        }
    }
}
