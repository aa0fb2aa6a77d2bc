/*
 * Abstract ScriptableObject base giving every data asset a public Name field.
 */
using UnityEngine;

namespace LansaNo.Data
{
    public abstract class DataBase : ScriptableObject
    {
        public string Name;
    }
}
