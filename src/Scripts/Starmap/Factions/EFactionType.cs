/*
 * Serializable faction kinds, with None as the zero default before Pirates and Police.
 */
using System;

namespace Assets.Nimbatus.Scripts.Starmap.Factions
{
    [Serializable]
    public enum EFactionType
    {
        None,
        Pirates,
        Police
    }
}
