/*
 * Non-generic int and float subclasses of MinMaxData.
 */
using System;

namespace LansaNo.Data
{
    [Serializable]
    public class MinMaxDataInt : MinMaxData<int>
    {
    }

    [Serializable]
    public class MinMaxDataFloat : MinMaxData<float>
    {
    }
}
