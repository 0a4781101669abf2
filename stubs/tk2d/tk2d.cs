// Stand-in for the 2D Toolkit sprite asset: sprites keep their collection, sprite id, colour and
// fill; nothing is drawn. Written for this project.
using UnityEngine;

public class tk2dSpriteCollectionData : Object { }

public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public int spriteId;
    public Color color = Color.white;

    public void SetSprite(tk2dSpriteCollectionData collection, int id)
    {
        Collection = collection;
        spriteId = id;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSpriteAnimator : MonoBehaviour
{
    /// <summary>How far the current clip has played, in seconds.</summary>
    public float ClipTime;

    public virtual void LateUpdate() { UpdateAnimation(Time.deltaTime); }

    public void UpdateAnimation(float deltaTime) { ClipTime += deltaTime; }
}
