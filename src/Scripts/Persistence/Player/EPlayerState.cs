/*
 * Player states; the two beyond None carry display text through Description attributes.
 */
namespace Assets.Nimbatus.Scripts.Persistence.Player
{
    using System.ComponentModel;

    public enum EPlayerState
    {
        None,
        [Description("in Dept")]
        InDept,
        [Description("Wanted")]
        Wanted
    }
}
