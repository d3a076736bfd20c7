/*
 * Tracks and applies a piece's quarter-turn rotation. A click or RotatePiece advances the stored
 * direction one step, rotates the piece's group, refreshes the shadow and tweens the transform,
 * with IsRotating blocking further turns until the tween ends. The other Rotate methods set a
 * direction directly for saved games, groups or resets. RotationDirection values are angles in
 * degrees, and the extension methods cycle them, pick one at random and give the shadow's offset
 * signs. Init must run before any rotation call.
 */
using System;
using UnityEngine;

namespace PuzzleGame.Game.Piece
{
    public class PieceRotation : MonoBehaviour
    {
        public bool IsRotating
        {
            get;
            set;
        }

        public bool IsRightRotation
        {
            get { return this.CurrentRotation == RotationDirection.NORMAL; }
        }

        public RotationDirection CurrentRotation
        {
            get { return _currentRotation; }
        }

        public int CurrentRotationInDegrees
        {
            get { return (int)_currentRotation; }
        }

        /// <summary>
        /// Read from the piece on every access, so it follows whatever group the piece belongs to
        /// at that moment.
        /// </summary>
        private PiecesGroup _group
        {
            get { return _puzzlePiece.getGroup(); }
        }

        private RotationDirection _currentRotation;
        private TweenRotation tween;
        float rotationSpeed = 0.1f;

        private PuzzlePiece _puzzlePiece;
        private PuzzlePieceSprite _sprite;

        public void Init(PuzzlePiece puzzlePiece, PuzzlePieceSprite sprite, PiecesGroup group)
        {
            _puzzlePiece = puzzlePiece;
            _sprite = sprite;
        }

        /// <summary>
        /// Called through NGUI's click event; this entry checks the rotation setting, while
        /// RotatePiece itself does not.
        /// </summary>
        private void OnClick()
        {
            if (!IsRotationEnabled)
            {
                return;
            }

            RotatePiece(_currentRotation);
        }

        /// <summary>
        /// A disabled, off-field or mid-tween piece, or any active magnet, leaves the rotation
        /// unchanged.
        /// </summary>
        public void RotatePiece(RotationDirection rotationDirection)
        {
            if (_puzzlePiece.draggable.isDisabled)
                return;

            if (!_puzzlePiece.onField)
                return;

            if (IsRotating)
                return;

            if (_puzzlePiece.puzzle.isMagnetUseOnAnyPiece)
                return;

            _currentRotation = _currentRotation.Next();
            _group.RotateGroup(_puzzlePiece);
            _sprite.RotatePiece();
            MusicPlayer.PlayPuzzleRotationSound();
            PlayRotationTween();
        }

        public void RotateRandom()
        {
            if (!IsRotationEnabled)
            {
                return;
            }

            RotateBySaveGame(_currentRotation.GetRandomRotationDirection());
        }

        public void RotateBySaveGame(RotationDirection rotationDirection)
        {
            if (!IsRotationEnabled)
            {
                return;
            }

            _currentRotation = rotationDirection;
            // Transform.Rotate is relative, so this expects an unrotated piece; RIGHT270 turns it
            // by -270 degrees about Z.
            if (!IsRightRotation)
            {
                _puzzlePiece.getTransform().Rotate(Vector3.forward * (-CurrentRotationInDegrees));
                _sprite.RotatePiece();
            }
        }

        public void RotateByGroup(RotationDirection rotationDirection)
        {
            if (!IsRotationEnabled)
            {
                return;
            }

            // Only the stored state and the shadow change here; the transform is left as it is.
            _currentRotation = rotationDirection;

            _sprite.RotatePiece();
        }

        public void RotateToNormal()
        {
            if (!IsRotationEnabled)
            {
                return;
            }

            _currentRotation = RotationDirection.NORMAL;
            _puzzlePiece.getTransform().rotation = Quaternion.identity;
            _sprite.RotatePiece();
        }

        public void PlayRotationTween()
        {
            IsRotating = true;
            // The target is the negated degree value about Z, interpolated as a quaternion over
            // 0.1 seconds.
            tween = TweenRotation.Begin(_puzzlePiece.getGo(), rotationSpeed, Quaternion.Euler(Vector3.forward * (-CurrentRotationInDegrees)));
            tween.quaternionLerp = true;
            tween.SetOnFinished(new EventDelegate(OnTweenFinished));
        }

        private void OnTweenFinished()
        {
            // Releases the group before clearing IsRotating, which reopens the piece to
            // RotatePiece.
            _group.ReleaseRotatingGroup();
            IsRotating = false;
        }

        public void Dispose()
        {
            _puzzlePiece = null;
            _sprite = null;
            if (tween != null)
            {
                // Clearing the callbacks keeps a running tween from calling OnTweenFinished after
                // the piece reference is gone.
                tween.onFinished.Clear();
                tween = null;
            }
        }

        /// <summary>
        /// Shared by all pieces and stored through SettingsManager, so turning it off blocks clicks
        /// and the direct rotation setters on every piece.
        /// </summary>
        public static bool IsRotationEnabled
        {
            get
            {
                return SettingsManager.GetBoolean("is_rotation_enabled");
            }
            set
            {
                SettingsManager.SetBoolean("is_rotation_enabled", value);
            }
        }
    }

    public enum RotationDirection
    {
        NORMAL = 0,
        RIGHT90 = 90,
        RIGHT180 = 180,
        RIGHT270 = 270
    }

    public static class PieceRotationExtension
    {
        /// <summary>
        /// Cycles NORMAL, RIGHT90, RIGHT180, RIGHT270 and back; an undefined value maps to NORMAL.
        /// </summary>
        public static RotationDirection Next(this RotationDirection myEnum)
        {
            switch(myEnum)
            {
                case RotationDirection.NORMAL:
                    return RotationDirection.RIGHT90;
                case RotationDirection.RIGHT90:
                    return RotationDirection.RIGHT180;
                case RotationDirection.RIGHT180:
                    return RotationDirection.RIGHT270;
                case RotationDirection.RIGHT270:
                    return RotationDirection.NORMAL;
                default:
                    return RotationDirection.NORMAL;
            }
        }

        /// <summary>
        /// Signs for the shadow's left, right, bottom and top anchor offsets. NORMAL with size 2
        /// gives 2, 2, -2, -2, shifting it +x and -y, and each further quarter turn rotates that
        /// pattern.
        /// </summary>
        public static Vector4 GetDirectionVector(this RotationDirection myEnum)
        {
            switch(myEnum)
            {
                case RotationDirection.NORMAL:
                    return new Vector4(1, 1, -1, -1);
                case RotationDirection.RIGHT90:
                    return new Vector4(1, 1, 1, 1);
                case RotationDirection.RIGHT180:
                    return new Vector4(-1, -1, 1, 1);
                case RotationDirection.RIGHT270:
                    return new Vector4(-1, -1, -1, -1);
                default:
                    return new Vector4(1, 1, -1, -1);
            }
        }

        public static RotationDirection GetRandomRotationDirection(this RotationDirection myEnum)
        {
            // Integer Random.Range excludes its upper bound, so the factor is 0 to 3 and the
            // result is 0, 90, 180 or 270.
            return (RotationDirection)(90 * UnityEngine.Random.Range(0, 4));
        }
    }
}
