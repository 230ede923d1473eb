/*
 * Builds the game scene's objects each time StackBall_GameScence loads, as registered in
 * Game.Reset. Objects are made inactive, their fields are wired, and then they are switched on, so
 * components start with their references already set. The floor and ball prefabs come from
 * Resources and are shaped on the first build only; a guard on an existing component keeps a later
 * build from adding parts twice. The GameManager and Player are switched on only after every panel
 * and the camera are linked.
 */
using UnityEngine;
using UnityEngine.UI;
using static Scene;

/// <summary>
/// The objects of StackBall_GameScence, as the scene holds them: Camera/cd/z (confetti, also GroundControl.caidai), PoolManager, ParticlesPool,
/// the pools Floors ("Stack_1".."Stack_9") and Particles ("waterStain"), Ground, GroundControl (child 0 the
/// pole, floors 1..150), the Canvas with the game panel and the Pass, Revive, Fail and Comment panels
/// (inactive), StackBall_GameManager, and Player (BallControl with "dibeiji" and "siwang"; the ball
/// prefab of the chosen skin, Ball/ball_1..ball_30, is instantiated under it).
/// </summary>
public static class GameScene
{
    public static BallControl Build()
    {
        Transform cam = Obj("Camera", null).transform;
        cam.gameObject.AddComponent<Camera>();
        cam.position = new Vector3(0, 5, -10);
        // One particle system, child "z" of "cd" under the camera, serves as the scene's confetti
        // and is also given to the ground as caidai.
        ParticleSystem confetti = Add<ParticleSystem>("z", Obj("cd", cam).transform);
        Obj("PoolManager", null);
        Obj("ParticlesPool", null);
        GameObject[] stacks = new GameObject[9];
        // k runs 1..9 and fills slots 0..8, so the pool's prefab order matches the Stack_k
        // numbering.
        for (int k = 1; k <= 9; k++) stacks[k - 1] = Stack(k);
        Pool("Floors", stacks);
        GameObject stain = Prefab("Prefabs/waterStain");
        // The component check keeps the prefab asset from gaining a second renderer and controller
        // when the scene is built again.
        if (stain.GetComponent<StackBall_ParticlesCtrl>() == null)
        {
            stain.AddComponent<MeshRenderer>();
            stain.AddComponent<StackBall_ParticlesCtrl>().hideTime = 3;
        }
        Pool("Particles", stain);
        for (int skin = 1; skin <= 30; skin++) Ball(Prefab("Ball/ball_" + skin));

        // The canvas stays inactive until every panel under it is wired, so no panel starts with
        // empty references.
        GameObject canvas = Obj("Canvas", null, false);
        Transform c = canvas.transform;
        GroundControl ground = Obj("GroundControl", null, false).AddComponent<GroundControl>();
        Obj("pole", ground.transform);
        ground.ground = Add<BoxCollider>("Ground", null).transform;
        ground.ground.tag = "Ground";
        ground.caidai = confetti;
        ground.materials = new Material[6];
        // Six colours step from blue to red: i = 0 gives (0, 0.5, 1) and i = 5 gives (1, 0.5, 0).
        for (int i = 0; i < 6; i++) ground.materials[i] = new Material { color = new Color(i * 0.2f, 0.5f, 1 - i * 0.2f) };
        ground.imgBg = Add<Image>("imgBg", c);
        ground.gameObject.SetActive(true);

        StackBall_GamePanel game = Make<StackBall_GamePanel>("GamePanel", c);
        Children(game.imgSld.transform, 2);
        game.flyImg.SetActive(false);
        game.flyImg.AddComponent<StackBall_FlyImgCtrl>();
        Children(game.flyImg.transform, 3);
        // Make filled HongBaoUI with an empty child; that child is destroyed now so the field can
        // be pointed at a real HongBaoPanel.
        Object.DestroyImmediate(game.HongBaoUI);
        HongBaoPanel hongBao = Make<HongBaoPanel>("HongBaoPanel", c);
        hongBao.tips = new GameObject[3];
        for (int i = 0; i < 3; i++) hongBao.tips[i] = Obj("tip" + i, hongBao.transform);
        // The open view starts hidden, as the envelope tests expect before the open button is
        // pressed.
        hongBao.openPanel.SetActive(false);
        game.HongBaoUI = hongBao.gameObject;
        game.gameObject.SetActive(true);
        StackBall_FailPanel fail = Make<StackBall_FailPanel>("FailPanel", c);
        StackBall_RevivePanel revive = Make<StackBall_RevivePanel>("RevivePanel", c);
        Children(revive.reviveBtn.transform, 2);
        revive.FailPanel = fail.gameObject;
        // The manager stays inactive until the player is linked to it below.
        StackBall_GameManager manager = Obj("GameManager", null, false).AddComponent<StackBall_GameManager>();
        manager.GamePanel = game.gameObject;
        manager.RivivePanel = revive.gameObject;
        manager.FailPanel = fail.gameObject;
        manager.PassPanel = Make<StackBall_PassPanel>("PassPanel", c).gameObject;
        manager.CommentPanel = Make<StackBall_CommentPanel>("CommentPanel", c).gameObject;
        canvas.SetActive(true);

        GameObject player = Obj("Player", null, false);
        GameObject dibeiji = Obj("dibeiji", player.transform);
        dibeiji.AddComponent<MeshRenderer>();
        dibeiji.AddComponent<ParticleSystem>();
        Obj("siwang", player.transform);
        BallControl ball = player.AddComponent<BallControl>();
        ball.mainCam = cam;
        ball.camMoveSpeed = 0.1f;
        ball.Acceleration = 50;
        ball.dibeiji = dibeiji.transform;
        manager.player_ball = player;
        manager.gameObject.SetActive(true);
        player.SetActive(true);
        return ball;
    }

    /// <summary>Floor prefab Stack_k: FloorCol and 8 pieces "Stack_k-i" (0..5 "color", 6 and 7 "black").</summary>
    static GameObject Stack(int k)
    {
        GameObject stack = Prefab("Prefabs/Stack/Stack_" + k);
        // A prefab that already has FloorCol was shaped by an earlier build and is returned as it
        // is.
        if (stack.GetComponent<StackBall_FloorCol>() != null) return stack;
        for (int i = 0; i < 8; i++)
        {
            GameObject piece = Obj(stack.name + "-" + i, stack.transform);
            piece.tag = i < 6 ? "color" : "black";
            // The eight pieces sit at x = −3.5 … 3.5 in steps of 1; pieces 0..5 are tagged "color"
            // and 6 and 7 "black".
            piece.transform.localPosition = new Vector3(i - 3.5f, 0, 0);
            piece.AddComponent<MeshRenderer>();
            piece.AddComponent<MeshCollider>();
        }
        stack.AddComponent<StackBall_FloorCol>();
        return stack;
    }

    /// <summary>The ball prefab: PlayerBall, Rigidbody, collider; child 1 / child 1 the invincibility particle.</summary>
    static void Ball(GameObject ball)
    {
        if (ball.GetComponent<StackBall_PlayerBall>() != null) return;
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<StackBall_PlayerBall>();
        Obj("model", ball.transform);
        // "fx" is child 1 of the ball, and giving it two children makes its own child 1 exist.
        Children(Obj("fx", ball.transform).transform, 2);
    }
}
