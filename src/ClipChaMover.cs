/*
 * Describes where one named character should end up in a clip: a baked position and rotation kept
 * in area-local space and turned into world space by setToAreaWorld before use. After
 * setCharacter, update is called each frame. It either teleports at once or walks the character to
 * pos and then turns it toward rot, returning true when done. A missing or dead character counts
 * as arrived, so a clip never waits on it.
 */
using System;
using UnityEngine;

/// <summary>
/// 每个角色的动作，需要提供经由编辑器烘焙过的一个坐标和一个旋转矩阵
/// </summary>
[Serializable]
public class ClipChaMover {
    public string name = string.Empty;
    /// <summary>
    /// Passed to CharaControl.Move as the move speed.
    /// </summary>
    public float speedSetting = 3.75f;

    public Vector3 pos;
    public Quaternion rot;

    /// <summary>
    /// When true, every update call places the character instantly and reports done at once.
    /// </summary>
    public bool bIsTeleport = false;
    private bool isMoveDone;
    /// <summary>
    /// Once set, later non-teleport updates return true without moving again.
    /// </summary>
    private bool finish;
    private CharaControl _character = null;

    public ClipChaMover() {	
	}

    public CharaControl Character {
        get {
            return _character;
        }
    }

    public bool update() {
        if (bIsTeleport) {
            directMove();
            finish = true;
        }
        else {
            if (!finish) {
                if (move()) {
                    if (rotate()) {
                        finish = true;
                        if (_character != null) {
                            _character.Performer.PerformIdle();
                        }
                    }
                }
            }
        }
        
        return finish;
    }

    public void setCharacter(CharaControl cha) {
        _character = cha;
    }

    public void directMove() {
        if (!checkCharacterAvailable()) {
            return;
        }
        // Effect emission is switched off around the position jump and switched back on after it.
        _character.ModelHandler.SetEffectEmitState(false);
        _character.MyTrans.position = this.pos;
        _character.MyTrans.rotation = this.rot;
        _character.ModelHandler.SetEffectEmitState(true);
        _character.Performer.PerformIdle();
    }

    public bool move() {
        if (isMoveDone) {
            return true;
        }
        if (!checkCharacterAvailable()) {
            return true;
        }
        // isMoveDone latches, so Move is not called again after it reports arrival and rotation
        // starts only from then.
        isMoveDone = _character.Move(pos, false, speedSetting);
        return isMoveDone;
    }

    public bool rotate() {
        if (!checkCharacterAvailable()) {
            return true;

        }
        // A character blocked by a wall gets the final rotation set directly instead of turning.
        if (_character.IsHitWall) {
            _character.MyTrans.rotation = rot;
            return true;
        }

        _character.Performer.PerformMove();
        _character.Rotate(rot.eulerAngles.y);
        Vector3 curEular = _character.MyTrans.rotation.eulerAngles;
        // Within 10 degrees of yaw counts as done: target 90 and current 84 differ by 6, so it
        // finishes; 359 against 1 differs by 358 and keeps turning.
        if (Mathf.Abs(rot.eulerAngles.y - curEular.y) < 10.0f) {
            return true;
        }

        return false;
    }

    public void setToAreaWorld(Transform rootTrans) {
        // Converts the stored values in place; calling it twice converts twice, so world and local
        // conversions must alternate.
        pos = rootTrans.TransformPoint(pos.x, pos.y, pos.z);
        rot = rootTrans.rotation * rot;
    }

    public void setToAreaLocal(Transform rootTrans) {
        pos = rootTrans.InverseTransformPoint(pos);
        rot = Quaternion.Inverse(rootTrans.rotation) * rot;
    }

    private bool checkCharacterAvailable() {
        if (_character == null || _character.IsDead) {
            return false;
        }
        return true;
    }

}
