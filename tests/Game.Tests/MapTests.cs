/*
 * Builds small scenes from GameObjects and runs frames to check the map helpers. Terrain tiles
 * take sprites cached by InitMapUnder, block samples load by id, and cell prefabs are swapped with
 * the old one parked under a pool root and reused. Marches lay one or two footprint sprites and
 * move over time, birds and clouds enter at an area's edge and go back to the pool, and rewards
 * get collect effects typed and placed. Planar shadow matrices and light reach the shaders, and
 * dragon materials get their shaders swapped. Tests that wait on movement raise Time.timeScale so
 * it ends within FramesUntil's wall-clock limit.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The map visuals the Lua map scripts drive (LYMapUtil, LYSvrMapUtil, CloudBirdAniControl, EffectModel,
    // the planar shadow and dragon shader helpers), with the resources under Assets/Resources they load.
    public class MapTests
    {
        // The terrain sprites the map scene holds under one parent: one SpriteRenderer a name.
        static Transform Under(string name, int width, Vector3 pos)
        {
            // The sprite is width by 8 pixels with a centred pivot; the footprint test uses width
            // 64 to scale its sprites.
            Transform root = new GameObject("under_root").transform;
            Transform t = new GameObject(name).transform;
            t.parent = root;
            t.localPosition = pos;
            t.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(width, 8) { name = name }, new Rect(0, 0, width, 8), new Vector2(0.5f, 0.5f));
            return root;
        }

        // Runs frames (time sped up) until done() holds; false after a few seconds.
        static bool FramesUntil(System.Func<bool> done)
        {
            // The limit is 4000 ms of wall time. The condition is checked before each frame, so it
            // returns true at once if it already holds, and returns false on timeout so the
            // caller's assert reports it.
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.ElapsedMilliseconds > 4000) return false;
                System.Threading.Thread.Sleep(1);
                PlayerLoop.RunFrame();
            }
            return true;
        }

        [Fact]
        public void TerrainTilesTakeTheCachedSprite()
        {
            TestEnv.Reset();
            Transform under = Under("1-02-3", 64, new Vector3(5, 0, 7));
            LYMapUtil.InitMapUnder(under);
            SpriteRenderer tile = new GameObject("tile").AddComponent<SpriteRenderer>();

            // The tile gets the sprite cached under "1-02-3" and also that source tile's local
            // position, (5, 0, 7).
            LYMapUtil.SetMapSprite(tile.transform, "1-02-3");
            Assert.Same(under.GetChild(0).GetComponent<SpriteRenderer>().sprite, tile.sprite);
            Assert.Equal(new Vector3(5, 0, 7), tile.transform.localPosition);

            // An empty name clears the sprite.
            LYMapUtil.SetMapSprite(tile.transform, "");
            Assert.Null(tile.sprite);
            // Clears the cached tiles so they do not carry over to the next test.
            LYMapUtil.UnInit();
        }

        [Fact]
        public void BlockSampleBytesComeBackForTheirId()
        {
            TestEnv.Reset();
            LYMapUtil.InitSamples();
            // Id 0 returns 1 and puts the contents of BlockData1.bytes into LYMapUtil.bytes. Id 1
            // returns -1 and sets bytes to null, and after ReleaseSampleBytes id 0 returns -1 as
            // well.
            Assert.Equal(1, LYMapUtil.GetSampleBytes(0));
            Assert.Equal(File.ReadAllBytes("Assets/Resources/UI/Scene/WorldMap/BlockSample/BlockData1.bytes"), LYMapUtil.bytes);
            Assert.Equal(-1, LYMapUtil.GetSampleBytes(1));
            Assert.Null(LYMapUtil.bytes);
            LYMapUtil.ReleaseSampleBytes();
            Assert.Equal(-1, LYMapUtil.GetSampleBytes(0));
        }

        [Fact]
        public void MapCellPrefabIsSwappedAndTheOldOnePooled()
        {
            TestEnv.Reset();
            TestEnv.StartGame();
            Transform pool = new GameObject("pool").transform, cell = new GameObject("cell").transform;
            LYMapUtil.InitPrefabRoot(pool);
            Transform loaded = null;
            // The callback receives the new instance, which becomes the cell's only child.
            LYMapUtil.SetActionPrefab(cell, "march", t => loaded = t);
            Transform march = cell.GetChild(0);
            Assert.Equal("march", march.name);
            Assert.Same(march, loaded);

            // The cell still has one child, now the wild prefab, and the march instance was moved
            // under the pool root.
            LYMapUtil.SetWildPrefab(cell, "wild", t => loaded = t);
            Assert.Equal(1, cell.childCount);
            Assert.Equal("wild", cell.GetChild(0).name);
            Assert.Same(pool, march.parent);

            LYMapUtil.SetActionPrefab(cell, "march", t => loaded = t);   // back from the pool, not loaded again
            Assert.Same(march, cell.GetChild(0));
            Assert.Same(march, loaded);

            // The server map: the same swap with the caller's folder.
            Transform svr_pool = new GameObject("svr_pool").transform, svr_cell = new GameObject("svr_cell").transform;
            LYSvrMapUtil.InitPrefabRoot(svr_pool);
            // Same swap, but the caller passes the resource folder. An empty name takes the
            // current prefab back to the pool and leaves the cell empty.
            LYSvrMapUtil.SetPrefab(svr_cell, "UI/Scene/WorldMap/PrefabWild/", "wild");
            Transform wild = svr_cell.GetChild(0);
            LYSvrMapUtil.SetPrefab(svr_cell, "UI/Scene/WorldMap/PrefabWild/", "");
            Assert.Equal(0, svr_cell.childCount);
            Assert.Same(svr_pool, wild.parent);
        }

        [Fact]
        public void MarchesDrawFootprintsAndMove()
        {
            TestEnv.Reset();
            TestEnv.StartGame();
            LYMapUtil.InitMapUnder(Under("footprint", 64, Vector3.zero));
            LYMapUtil.InitPrefabRoot(new GameObject("pool").transform);
            Transform march = null;
            LYMapUtil.SetActionPrefab(new GameObject("cell").transform, "march", t => march = t);
            Vector3 from = new Vector3(0, 0, 0), to = new Vector3(0, 0, 100);

            // The path runs 100 along z. With last argument 60 it is one sprite at the midpoint
            // (0, 0, 50), stretched to 100/64 of its 64-pixel width, with _Repeat 100/64 and
            // _Speed 2.
            LYMapUtil.SetMoveFootprint(march, from, to, "footprint", 30, 100, 2, 60);   // short: one sprite
            Transform sp = march.Find("short_tab_status/footprint_sp");
            Assert.True(sp.parent.gameObject.activeSelf);
            Assert.False(march.Find("long_tab_status").gameObject.activeSelf);
            Assert.Equal(new Vector3(0, 0, 50), sp.localPosition);
            Assert.Equal(100f / 64, sp.localScale.x, 4);
            Material mat = sp.GetComponent<SpriteRenderer>().material;
            Assert.Equal(100f / 64, mat.GetFloat("_Repeat"), 4);
            Assert.Equal(2f, mat.GetFloat("_Speed"));

            // With last argument 20 the short sprite is hidden and each end gets a sprite 10 in
            // from its end (z 10 and z 90). The right one repeats 20/64, and _FadeDir is 1 on the
            // left and 0 on the right.
            LYMapUtil.SetMoveFootprint(march, from, to, "footprint", 30, 100, 2, 20);   // long: two fading ends
            Assert.False(sp.parent.gameObject.activeSelf);
            Transform left = march.Find("long_tab_status/left_sp"), right = march.Find("long_tab_status/right_sp");
            Assert.Equal(new Vector3(0, 0, 10), left.localPosition);
            Assert.Equal(new Vector3(0, 0, 90), right.localPosition);
            Assert.Equal(1f, left.GetComponent<SpriteRenderer>().material.GetFloat("_FadeDir"));
            Assert.Equal(0f, right.GetComponent<SpriteRenderer>().material.GetFloat("_FadeDir"));
            Assert.Equal(20f / 64, right.GetComponent<SpriteRenderer>().material.GetFloat("_Repeat"), 4);

            // Half the march time left: it starts half way and reaches the target when the time is up.
            Time.timeScale = 50;
            // With 10 of 20 left, it starts at 10/20 of the way, z 50. A timeScale of 50 lets the
            // rest of the move finish within FramesUntil's limit.
            LYMapUtil.SetActionMove(march, from, to, true, 10, 20);
            Assert.Equal(new Vector3(0, 0, 50), march.localPosition);
            PlayerLoop.RunFrame();
            Assert.True(FramesUntil(() => march.localPosition == to));
            LYMapUtil.UnInit();
        }

        // Spawns birds (type 0) or clouds (type 1) until one flies, checks it entered from beyond an edge and
        // moves, then runs until it left the area and went back to the pool (hidden).
        static Transform FlyOne(int type, string root_name)
        {
            // A timeScale of 400 makes a whole flight fit in FramesUntil's limit.
            TestEnv.Reset();
            TestEnv.StartGame();
            Time.timeScale = 400;
            Transform parent = new GameObject("map").transform;
            CloudBirdAniControl ctl = parent.gameObject.AddComponent<CloudBirdAniControl>();
            // A 100 by 60 area around (20, 10) has half extents 50 and 30. A start exactly 60 from
            // the centre in x, or 40 in y, lies 10 outside an edge.
            Vector2 area = new Vector2(100, 60);
            Vector3 center = new Vector3(20, 10, 0);
            ctl.InitCtl(parent, area, type);
            // Up to 50 calls are made because a call may not spawn anything; GetChild(0) throws if
            // none did.
            for (int i = 0; i < 50 && parent.childCount == 0; i++) ctl.GenerateItem(center);
            Transform item = parent.GetChild(0);
            Assert.Equal(root_name, item.name);
            Vector3 start = item.localPosition;
            Assert.True(Mathf.Abs(Mathf.Abs(start.x - center.x) - 60) < 0.01f || Mathf.Abs(Mathf.Abs(start.y - center.y) - 40) < 0.01f);
            PlayerLoop.RunFrame();
            // Waits first for the item to move, then for it to be hidden after leaving.
            Assert.True(FramesUntil(() => item.localPosition != start));
            Assert.True(FramesUntil(() => !item.gameObject.activeSelf));
            Vector3 end = item.localPosition;
            // The hidden item must lie at least 60 from the centre in x or 40 in y.
            Assert.True(Mathf.Abs(end.x - center.x) >= 60 || Mathf.Abs(end.y - center.y) >= 40);
            return item;
        }

        [Fact]
        public void BirdFliesInFromAnEdgeAndBackToThePool()
        {
            Transform bird = FlyOne(0, "BirdRoot");
            Transform model = bird.Find("MapBird");
            Assert.Equal(1, bird.childCount);
            Assert.Equal(3, model.GetComponent<SpriteRenderer>().sortingLayerID);
        }

        [Fact]
        public void CloudFliesInFromAnEdgeAndBackToThePool()
        {
            Transform cloud = FlyOne(1, "CloudRoot");
            SpriteRenderer sr = cloud.Find("CloudSpriteRender").GetComponent<SpriteRenderer>();
            Assert.StartsWith("7_97_", sr.sprite.name);
            Assert.Equal(4, sr.sortingLayerID);
        }

        [Fact]
        public void EffectModelGivesTypesAndPointsForRewards()
        {
            TestEnv.Reset();
            Vector3 start = new Vector3(1, 2, 0), end = new Vector3(300, 400, 0);
            // The four rewards map to RESOURCE_WOOD (type 3, wood id), GEMS (type 5), ITEM (type
            // 1, which keeps its Reward) and UNIVERSAL (type 99). Of the buffs, SHIELD gives
            // TROOP_Shield and -5 gives nothing, so six inputs yield five briefs.
            List<Reward> rewards = new List<Reward> {
                new Reward { m_type = 3, m_id = (long)RESOURCE_ID.WOOD }, new Reward { m_type = 5 },
                new Reward { m_type = 1, m_id = 7 }, new Reward { m_type = 99 } };
            List<BuffReward> buffs = new List<BuffReward> { new BuffReward { m_id = (int)BYTE_BUFF.SHIELD }, new BuffReward { m_id = -5 } };
            List<CollectEffectBrief> list = EffectModel.GetCollectEffectBriefList(EffectModel.GetSimpleCollectParam(start, rewards, buffs, end));
            Assert.Equal(new[] { (int)COLLECT_EFFECT_TYPE.RESOURCE_WOOD, (int)COLLECT_EFFECT_TYPE.GEMS, (int)COLLECT_EFFECT_TYPE.ITEM,
                (int)COLLECT_EFFECT_TYPE.UNIVERSAL, (int)COLLECT_EFFECT_TYPE.TROOP_Shield }, list.ConvertAll(b => b.collect_efffect_type));
            Assert.Same(rewards[2], list[2].reward);
            Assert.All(list, b => Assert.Equal(start, b.screen_pos_start));
            Assert.Equal(end, list[0].init_wrold_pos_end);

            // A lucky bag: one start point a reward.
            List<Vector3> starts = new List<Vector3> { new Vector3(5, 5, 0), new Vector3(9, 9, 0) };
            // With a list of starts, each reward starts from its own point, all briefs are
            // LUCKY_BAG, and the second has m_end_pos_need_move set.
            list = EffectModel.GetCollectEffectBriefList(EffectModel.GetSimpleCollectParam(starts, rewards.GetRange(0, 2), null, end, true));
            Assert.All(list, b => Assert.Equal((int)COLLECT_EFFECT_TYPE.LUCKY_BAG, b.collect_efffect_type));
            Assert.Equal(starts, list.ConvertAll(b => b.screen_pos_start));
            Assert.True(list[1].m_end_pos_need_move);
            // A lucky bag from one start point: every reward starts there.
            list = EffectModel.GetCollectEffectBriefList(EffectModel.GetSimpleCollectParam(start, rewards.GetRange(0, 2), null, end, true));
            Assert.All(list, b => Assert.Equal(start, b.screen_pos_start));

            // A research: from the free map's origin, as its scene camera sees it.
            TestEnv.StartGame();
            // The free map scene is loaded before EffectModel.Init. The research start is that
            // scene's root projected by its scene_camera.
            Transform scene = ResourceManager.LoadInstantiate("prefab/scene/FreeMap/FreeMap_scene").transform;
            EffectModel.Init();
            CollectEffectParam research = EffectModel.GetResearchCollectParam(1, 2, 3);
            Assert.Equal(scene.Find("scene_camera").GetComponent<Camera>().WorldToScreenPoint(scene.position), research.screen_pos_start);
            Assert.Equal(Vector3.one, research.scale_start);
        }

        [Fact]
        public void ShadowReceiverSetsGroundMatricesAndLight()
        {
            TestEnv.Reset();
            GlobalPlanarShadowReceiver receiver = GlobalPlanarShadowReceiver.Instance;
            receiver.transform.position = new Vector3(0, -2, 0);
            // The 10° tilt keeps the ground matrices from being identity, so the compare checks
            // the real transform.
            receiver.transform.localEulerAngles = new Vector3(10, 0, 0);
            Transform light = new GameObject("light").transform;
            light.position = new Vector3(3, 8, 1);
            light.localEulerAngles = new Vector3(50, 30, 0);
            receiver.m_shadowLight = light;
            receiver.m_lightType = GlobalPlanarShadowReceiver.LightType.Direction;
            // One frame pushes the values. A directional light sends its forward vector with w 0.
            PlayerLoop.RunFrame();
            Assert.Equal(receiver.transform.worldToLocalMatrix, Shader.GetGlobalMatrix("_World2Ground"));
            Assert.Equal(receiver.transform.localToWorldMatrix, Shader.GetGlobalMatrix("_Ground2World"));
            Vector3 f = light.forward;
            Assert.Equal(new Vector4(f.x, f.y, f.z, 0), Shader.GetGlobalVector("_ShadowLight"));
            receiver.m_lightType = GlobalPlanarShadowReceiver.LightType.Point;
            PlayerLoop.RunFrame();
            // A point light sends its position with w 1: (3, 8, 1, 1).
            Assert.Equal(new Vector4(3, 8, 1, 1), Shader.GetGlobalVector("_ShadowLight"));

            // A caster with its own plane puts that plane's matrices in its renderer's block; disabled, it clears them.
            GameObject caster_go = new GameObject("caster");
            MeshRenderer rd = caster_go.AddComponent<MeshRenderer>();
            Transform plane = new GameObject("plane").transform;
            plane.position = new Vector3(0, 4, 0);
            // The caster's plane sits at y 4, apart from the receiver. Its worldToLocal goes into
            // the renderer's property block, not into the globals.
            caster_go.AddComponent<CustomPlanarShadowCaster>().receiveShadowPlanar = plane;
            PlayerLoop.RunFrame();
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            rd.GetPropertyBlock(block);
            Assert.Equal(plane.worldToLocalMatrix, block.GetMatrix("_World2Ground"));
            caster_go.SetActive(false);
            rd.GetPropertyBlock(block);
            Assert.Equal(Matrix4x4.identity, block.GetMatrix("_World2Ground"));
        }

        [Fact]
        public void DragonShadersAreSwapped()
        {
            TestEnv.Reset();
            Transform dragon = new GameObject("dragon").transform, fence = new GameObject("fence").transform;
            GameObject body = new GameObject("body");
            body.transform.parent = dragon;
            Material skin = new Material(Shader.Find("Standard")), wall = new Material(Shader.Find("Standard"));
            // The materials are set as sharedMaterial and changed in place, so the shader names
            // can be read from the same objects.
            body.AddComponent<SkinnedMeshRenderer>().sharedMaterial = skin;
            fence.gameObject.AddComponent<MeshRenderer>().sharedMaterial = wall;
            Assert.True(ShaderUtil.FixDragonModel(dragon));
            Assert.Equal("sam-Dragon-meterials05", skin.shader.name);
            Assert.True(ShaderUtil.FixDragonFence(fence));
            Assert.Equal("sam-Dragon-scene01", wall.shader.name);
            // The dragon root has no MeshRenderer of its own, only a SkinnedMeshRenderer on a
            // child, and the fence fix returns false for it.
            Assert.False(ShaderUtil.FixDragonFence(dragon));
        }
    }
}
