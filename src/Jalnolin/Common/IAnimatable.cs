/*
 * Contract for objects that tween their position, single-angle rotation and size.
 */
using UnityEngine;

namespace Jalnolin.Common
{
    public interface IAnimatable
    {
        void TweenPosition(Vector3 position);

        void TweenRotation(float angle);

        void TweenSize(Vector3 size);
    }
}
