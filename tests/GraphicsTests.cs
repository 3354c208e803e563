// Graphics and screen helpers (issue: graphics helpers). No scene of the program holds most of them: each test
// builds their objects as a scene would and runs frames; the status bar's jumping number runs in the program.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GraphicsTests : IDisposable
{
	private static readonly string Resources = Settings.Load(Path.Combine(Settings.StartFolder, "settings.json")).Resources;

	/// <summary>
	/// xUnit makes a new instance for every test, so this constructor and Dispose reset the engine
	/// host before and after each test. Both calls use the same data folder under the temp path and
	/// the shared Resources, so objects built in one test never reach the next.
	/// </summary>
	public GraphicsTests()
	{
		EngineHost.Reset(Path.Combine(Path.GetTempPath(), "graphicstest-none"), Resources);
	}

	public void Dispose()
	{
		EngineHost.Reset(Path.Combine(Path.GetTempPath(), "graphicstest-none"), Resources);
	}

	// Scene descriptions here write ' for ".
	private static GameObject Build(string json)
	{
		// Every single quote becomes a double quote, so a description cannot hold a literal
		// apostrophe in any text.
		return PrefabLoader.Instantiate(json.Replace('\'', '"'));
	}

	private static GameObject Template(string json)
	{
		return PrefabLoader.Build(json.Replace('\'', '"'));
	}

	/// <summary>
	/// Tests count frames rather than seconds, so each expected count below rests on the frame step
	/// EngineHost.Step uses.
	/// </summary>
	private static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			EngineHost.Step();
	}

	/// <summary>
	/// Path may hold slashes for nested children. A missing child makes Find return null, and the
	/// GetComponent call then throws, which fails the test.
	/// </summary>
	private static T Get<T>(GameObject root, string path) where T : Component
	{
		return root.transform.Find(path).GetComponent<T>();
	}

	/// <summary>
	/// Compares by distance under 1e-3, because rotated and trigonometric values never match
	/// exactly. The message shows both vectors.
	/// </summary>
	private static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
	}

	/// <summary>
	/// Lifts both vectors to z 0 so they use the same tolerance.
	/// </summary>
	private static void Near(Vector2 expected, Vector2 actual)
	{
		Near(new Vector3(expected.x, expected.y, 0f), new Vector3(actual.x, actual.y, 0f));
	}

	[Fact]
	public void RadarGraphDrawsMigisSixLevelsAsAHexagonOnItsAxesInFrontOfItsWidget()
	{
		// Top sits at y 2, so every axis copied from this bar is 2 long, and a full level reaches
		// y 2.
		GameObject axis = Template(@"{ 'name': 'AxisBar',
			'components': [ { 'type': 'GraphAxis', 'fields': { 'Marker': { 'ref': 'Marker' }, 'Top': { 'ref': 'Top' }, 'Text': { 'ref': 'Text', 'component': 'TextMesh' } } } ],
			'children': [ { 'name': 'Marker' }, { 'name': 'Top', 'position': [0, 2, 0] },
				{ 'name': 'Text', 'position': [0, 2.2, 0], 'components': [ { 'type': 'TextMesh' }, { 'type': 'MeshRenderer' } ] } ] }");
		// The Frame sprite is the widget the chart must draw in front of. Its draw call gets
		// render queue 3000.
		GameObject root = Build(@"{ 'name': 'UI Root', 'components': [ { 'type': 'UIPanel' } ],
			'children': [ { 'name': 'Frame', 'components': [ { 'type': 'UISprite', 'fields': { 'depth': 2 } } ] },
				{ 'name': 'Radar', 'components': [ { 'type': 'RadarGraph', 'fields': { 'TargetWidget': { 'ref': 'Frame', 'component': 'UISprite' } } } ] } ] }");
		// These are set before any frame runs, so the radar has its bar and material when it first
		// builds.
		RadarGraph radar = Get<RadarGraph>(root, "Radar");
		radar.AxisBar = axis.transform;
		radar.ChartMaterial = new Material(Shader.Find("Unlit/Texture"));
		Frames(2);

		// LUK is the second axis counterclockwise from STR at the top, so it sits at 60 degrees.
		// At this point the six axes are the radar's only children, because Status is not built
		// yet.
		Transform luk = radar.transform.Find("LUKAxis");
		Assert.Equal(60f, luk.eulerAngles.z, 3);
		Assert.Equal("LUK", luk.GetComponent<GraphAxis>().Text.text);
		Assert.Equal(6, radar.transform.childCount);

		radar.Migy = BaseMigy.DictToObject(new Dictionary<string, object> {
			{ "str_lv", 99 }, { "vit_lv", 33 }, { "agi_lv", 0 }, { "dex_lv", 66 }, { "int_lv", 99 }, { "luk_lv", 50 } });
		Frames(2);
		GameObject chart = radar.transform.Find("Status").gameObject;
		Mesh mesh = chart.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		// The centre, then STR, LUK, INT, DEX, AGI, VIT counterclockwise from the top; 99 reaches the tip.
		Assert.Equal(7, vertices.Length);
		Near(Vector3.zero, vertices[0]);
		Near(new Vector3(0f, 2f, 0f), vertices[1]);
		// Each point lies at 2 × level / 99 along its axis. For LUK that is 2 × 50 / 99 ≈ 1.01,
		// rotated 60 degrees.
		Near(Quaternion.Euler(0f, 0f, 60f) * new Vector3(0f, 2f * 50f / 99f, 0f), vertices[2]);
		Near(Quaternion.Euler(0f, 0f, 120f) * new Vector3(0f, 2f, 0f), vertices[3]);
		// AGI is 0, so its vertex, number 5, collapses onto the centre.
		Near(Vector3.zero, vertices[5]);
		// This is a fan from the centre, each triangle being (0, i+1, i). The last one, (0, 1, 6),
		// closes the ring back to STR.
		Assert.Equal(new[] { 0, 2, 1, 0, 3, 2, 0, 4, 3, 0, 5, 4, 0, 6, 5, 0, 1, 6 }, mesh.triangles);
		Assert.Equal("Unlit/Texture", chart.renderer.material.shader.name);
		// In front of the widget's draw call.
		Assert.Equal(3000, radar.TargetWidget.drawCall.renderQueue);
		// One above the widget's queue. The axis labels get the same value, so they also draw over
		// the widget.
		Assert.Equal(3001, chart.renderer.material.renderQueue);
		Assert.Equal(3001, luk.GetComponent<GraphAxis>().Text.renderer.material.renderQueue);
	}

	[Fact]
	public void CircleMeshAndPointsAreBuiltFromTheirInputs()
	{
		// Radius 2 gives the centre plus six rim points. Vertex 2 lands at (1.73, 1), which is
		// clockwise from the top, unlike the radar's counterclockwise order.
		Mesh circle = ProceduralGeometry.CreateCircle(2f);
		Vector3[] vertices = circle.vertices;
		Assert.Equal(7, vertices.Length);
		Near(new Vector3(0f, 2f, 0f), vertices[1]);
		Near(new Vector3(2f * Mathf.Sin(60f * Mathf.Deg2Rad), 1f, 0f), vertices[2]);
		// The uv maps the circle's square onto the unit square, so the top rim point gets (0.5,
		// 1).
		Near(new Vector2(0.5f, 1f), circle.uv[1]);
		int[] triangles = circle.triangles;
		Assert.Equal(new[] { 0, 1, 2, 0, 6, 1 }, new[] { triangles[0], triangles[1], triangles[2], triangles[18], triangles[19], triangles[20] });
		// Normals face -z, toward a camera that looks along +z.
		Near(Vector3.back, circle.normals[1]);

		GameObject point = Template("{ 'name': 'Point' }");
		GameObject arc = Build("{ 'name': 'Arc', 'components': [ { 'type': 'DrawPoints' } ] }");
		GameObject curve = Build("{ 'name': 'Curve', 'components': [ { 'type': 'DrawPoints', 'fields': { 'useBadQuation': true } } ] }");
		arc.GetComponent<DrawPoints>().pointPrefab = point.transform;
		curve.GetComponent<DrawPoints>().pointPrefab = point.transform;
		// Both DrawPoints objects add their points within the first frame.
		Frames(1);
		// By default there are 20 points on a half circle of radius 1, from (-1, 0, 0) to (1, 0,
		// 0).
		Assert.Equal(20, arc.transform.childCount);
		Near(new Vector3(-1f, 0f, 0f), arc.transform.GetChild(0).position);
		Near(new Vector3(1f, 0f, 0f), arc.transform.GetChild(19).position);
		// With useBadQuation set there are 21 points. Index 10 is the middle one, at the top.
		Assert.Equal(21, curve.transform.childCount);
		Near(new Vector3(0f, 1f, 0f), curve.transform.GetChild(10).position);
		foreach (Transform p in arc.transform)
			Assert.Equal(1f, p.position.magnitude, 3);
	}

	[Fact]
	public void MorphsMoveTheMeshByTheWeightsOfTheirSliders()
	{
		// Each morph's weight is its child's local z. Here Smile is 0.5, Blink is 1 and Look is
		// 0.25.
		GameObject face = Build(@"{ 'name': 'Face',
			'components': [ { 'type': 'MeshFilter' }, { 'type': 'MeshRenderer' }, { 'type': 'MorphManager' } ],
			'children': [
				{ 'name': 'Smile', 'position': [0, 0, 0.5], 'components': [ { 'type': 'VertexMorph', 'fields': { 'panel': 'Lip', 'indices': [1, 2], 'values': [[0, 2, 0], [0, 0, 4]] } } ] },
				{ 'name': 'Blink', 'position': [0, 0, 1], 'components': [ { 'type': 'VertexMorph', 'fields': { 'panel': 'Eye', 'indices': [2], 'values': [[1, 0, 0]] } } ] },
				{ 'name': 'Look', 'position': [0, 0, 0.25], 'components': [ { 'type': 'UvMorph', 'fields': { 'panel': 'Eye', 'indices': [0], 'values': [[0.4, 0.8]] } } ] } ] }");
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up };
		mesh.uv = new[] { Vector2.zero, new Vector2(1f, 0f), new Vector2(0f, 1f) };
		face.GetComponent<MeshFilter>().mesh = mesh;
		Frames(1);
		// Vertex 1 is (1, 0, 0) plus 0.5 × (0, 2, 0), giving (1, 1, 0).
		Near(new Vector3(1f, 1f, 0f), mesh.vertices[1]);
		// Vertex 2 is (0, 1, 0) plus 0.5 × (0, 0, 4) from Smile plus 1 × (1, 0, 0) from Blink,
		// giving (1, 1, 2).
		Near(new Vector3(1f, 1f, 2f), mesh.vertices[2]);
		// UV 0 is 0.25 × (0.4, 0.8), giving (0.1, 0.2).
		Near(new Vector2(0.1f, 0.2f), mesh.uv[0]);

		face.transform.Find("Smile").localPosition = new Vector3(0f, 0f, 1f);
		face.transform.Find("Blink").localPosition = Vector3.zero;
		Frames(1);
		// With Smile at 1, vertex 1 becomes (1, 0, 0) + (0, 2, 0). The offsets are applied to the
		// original mesh and are not added to the previous frame's result.
		Near(new Vector3(1f, 2f, 0f), mesh.vertices[1]);
		// Blink at 0 drops its x, leaving (0, 1, 0) + (0, 0, 4).
		Near(new Vector3(0f, 1f, 4f), mesh.vertices[2]);
		// The unchanged Look weight gives the same uv again, not a doubled one.
		Near(new Vector2(0.1f, 0.2f), mesh.uv[0]);
	}

	[Fact]
	public void CardSpritesArePackedIntoOneAtlasWithTheirSprites()
	{
		// A source atlas whose every pixel tells its place.
		Texture2D source = new Texture2D(8, 8);
		for (int y = 0; y < 8; y++)
			for (int x = 0; x < 8; x++)
				source.SetPixel(x, y, new Color(x / 8f, y / 8f, 0.5f, 1f));
		// Gone is given the sprite name cr_gone, which is not in the atlas, so it is left out of
		// the packed list.
		GameObject cards = Build("{ 'name': 'Cards', 'components': [ { 'type': 'UIAtlas' } ], 'children': [ { 'name': 'A', 'components': [ { 'type': 'UISprite' } ] }, { 'name': 'B', 'components': [ { 'type': 'UISprite' } ] }, { 'name': 'Gone', 'components': [ { 'type': 'UISprite' } ] } ] }");
		UIAtlas atlas = cards.GetComponent<UIAtlas>();
		atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		atlas.spriteMaterial.mainTexture = source;
		UISpriteData a = new UISpriteData { name = "cr_a" };
		a.SetRect(0, 0, 4, 2);
		UISpriteData b = new UISpriteData { name = "cr_b" };
		b.SetRect(4, 4, 4, 4);
		atlas.spriteList = new List<UISpriteData> { a, b };
		List<UISprite> sprites = new List<UISprite>();
		foreach (string name in new[] { "A:cr_a", "B:cr_b", "Gone:cr_gone" })
		{
			UISprite sprite = Get<UISprite>(cards, name.Split(':')[0]);
			sprite.atlas = atlas;
			sprite.spriteName = name.Split(':')[1];
			sprites.Add(sprite);
		}

		CustomCardAtlasMaker.CreateCustomAtlas(sprites);
		UIAtlas packed = CustomCardAtlasMaker.LastCreatedUIAtlas;
		Texture2D texture = CustomCardAtlasMaker.LastCreatedAtlas;
		// The packed atlas uses the packed texture itself, and it keeps the source material's
		// shader.
		Assert.Same(texture, packed.texture);
		Assert.Equal("Unlit/Transparent Colored", packed.spriteMaterial.shader.name);
		Assert.Equal(new[] { "cr_a", "cr_b" }, packed.spriteList.ConvertAll(s => s.name).ToArray());
		// Sprite rects count from the top, pixels from the bottom.
		foreach (UISpriteData sprite in new[] { a, b })
		{
			UISpriteData copy = packed.GetSprite(sprite.name);
			Assert.Equal(sprite.width, copy.width);
			Assert.Equal(sprite.height, copy.height);
			// For a at (0, 0, 4, 2), the pixel row is 8 − 0 − 2 = 6. For b at (4, 4, 4, 4), it is
			// 8 − 4 − 4 = 0.
			Assert.Equal(source.GetPixels(sprite.x, 8 - sprite.y - sprite.height, sprite.width, sprite.height),
				texture.GetPixels(copy.x, texture.height - copy.y - copy.height, copy.width, copy.height));
		}

		// The next atlas releases the packed one with its material.
		GameObject container = CustomCardAtlasMaker.AtlasContainer;
		Material material = packed.spriteMaterial;
		// This overload packs a single named sprite and leaves no UIAtlas behind.
		CustomCardAtlasMaker.CreateCustomAtlas(atlas, "cr_b");
		Frames(1);
		// Unity's overloaded == reports destroyed objects as null while the C# reference remains,
		// so Assert.Null would not see the release.
		Assert.True(container == null);
		Assert.True(material == null);
		Assert.Null(CustomCardAtlasMaker.LastCreatedUIAtlas);
		// The new texture is exactly b's 4×4 block.
		Assert.Equal(source.GetPixels(4, 0, 4, 4), CustomCardAtlasMaker.LastCreatedAtlas.GetPixels());
	}

	[Fact]
	public void TextEffectsTypeTheirLettersShowTheRarityBannerAndScrollALongLabel()
	{
		// Each letter fades from 1 to 0 over 0.2 once its disappear effect starts.
		GameObject letter = Template(@"{ 'name': 'Letter', 'children': [ { 'name': 'Label',
			'components': [ { 'type': 'UILabel', 'fields': { 'fontSize': 20 } }, { 'type': 'TweenAlpha', 'enabled': false, 'fields': { 'from': 1, 'to': 0, 'duration': 0.2, 'tweenGroup': 1 } } ] } ] }");
		GameObject root = Build(@"{ 'name': 'UI Root', 'components': [ { 'type': 'UIRoot', 'fields': { 'manualHeight': 640 } }, { 'type': 'UIPanel' }, { 'type': 'SizeController' } ],
			'children': [
				{ 'name': 'Title', 'position': [100, 50, 0], 'components': [ { 'type': 'UITextEffect', 'fields': {
					'Text': 'GO!', 'DelayBetweenLetter': 0.1, 'SpaceBetweenCharacter': 2, 'LaunchEffectOnStart': true, 'AutoLaunchDisappearEffect': true, 'TimeBeforeDisappearingEffect': 0.5 } } ] },
				{ 'name': 'Font', 'components': [ { 'type': 'UIFont' } ] },
				{ 'name': 'News', 'components': [ { 'type': 'UILabel', 'fields': { 'text': 'Tap here for news', 'width': 340, 'font': { 'ref': 'Font', 'component': 'UIFont' } } },
					{ 'type': 'AutoScrollLabel', 'fields': { 'speed': 100 } } ] },
				{ 'name': 'Gacha' } ] }");
		Transform title = root.transform.Find("Title");
		title.GetComponent<UITextEffect>().CharacterPrefab = letter;
		// With 0.1 between letters, only G exists after 4 frames.
		Frames(4);
		Assert.Equal(1, title.childCount);
		Frames(10);
		UILabel[] letters = title.GetComponentsInChildren<UILabel>();
		Assert.Equal(new[] { "G", "O", "!" }, Array.ConvertAll(letters, l => l.text));
		// Each letter after the one before (10 wide, 2 apart); the line centred on where it stood.
		Assert.Equal(new[] { 0f, 12f, 24f }, Array.ConvertAll(letters, l => l.transform.parent.localPosition.x));
		// The three letters span 12 × 3 = 36, so the line shifts left by half of that, to 100 − 18
		// = 82.
		Assert.Equal(100f - 12f * 3f / 2f, title.localPosition.x);
		Frames(15);
		// Disappearing starts by itself 0.5 after the text, and every letter ends fully faded.
		Assert.All(letters, l => Assert.Equal(0f, l.alpha));

		RareTextEffect banner = RareTextEffect.Show(RareTextEffect.Rare.SuperRare, root.transform.Find("Gacha").gameObject);
		Assert.Same(root.transform.Find("Gacha"), banner.transform.parent);
		// SuperRare shows the HyperRare image, and RarePlus below shows the SuperRare image. The
		// test pins this mapping as it stands.
		Assert.True(banner.HyperRareImage.activeSelf);
		Assert.False(banner.GetImage.activeSelf || banner.RareImage.activeSelf || banner.SuperRareImage.activeSelf);
		Assert.True(RareTextEffect.Show(RareTextEffect.Rare.RarePlus, root).SuperRareImage.activeSelf);
		// The banner is still alive after 20 frames and destroys itself by 50.
		Frames(20);
		Assert.True(banner != null);
		Frames(30);
		Assert.True(banner == null);

		// 14 letters of 8 plus 20 (340 over 17 letters) and 3 spaces of 8: 416 long. It scrolls 20 a frame until it is
		// 30 past the left edge, then starts again at the right edge (960 on this screen).
		Transform news = root.transform.Find("News");
		news.localPosition = Vector3.zero;
		Frames(10);
		Assert.Equal(-200f, news.localPosition.x, 3);
		Frames(13);
		// After 22 frames it is at -440, with its end at -24. The 23rd frame takes it to -460,
		// with its end at -44, more than 30 past, so it jumps to 960.
		Assert.Equal(960f, news.localPosition.x, 3);
		Frames(1);
		// Scrolling goes on from the restart point at 20 a frame.
		Assert.Equal(940f, news.localPosition.x, 3);
	}

	[Fact]
	public void StatusBarJumpsANegativeStaminaChange()
	{
		using (GameHost game = new GameHost())
		{
			game.WriteData("api/login/getInformation.php.json", "{\"result\":true,\"entry\":[]}");
			game.WriteData("api/login/getLoginBonus.php.json", "{\"result\":false}");
			// The stamina check reports a change of -3. The status bar shows that jumping number.
			game.WriteData("api/stamina/checkStamina.php.json", "{\"result\":true,\"entry\":{\"stamina\":7,\"stamina_increase\":-3,\"current_time\":\"2015-01-01 12:00:00\",\"sta_end_time\":\"2015-01-01 12:05:00\"}}");
			game.SignUp("Shinichi");
			// Waits up to 40 for the jump text to appear.
			game.Until(() => GameHost.Find("JumpText(Clone)") != null, 40f);
			Assert.Equal("-3", GameHost.Text("JumpText(Clone)"));
			Assert.Equal("Stamina", GameHost.Find("JumpText(Clone)").transform.parent.name);
			// The number removes itself within 2.1.
			game.Run(2.1f);
			Assert.Null(GameHost.Find("JumpText(Clone)"));
		}
	}

	[Fact]
	public void ScreenFittersSizeTheirObjectsForTheCameraAndTheScreen()
	{
		GameObject root = Build(@"{ 'name': 'Stage', 'children': [
			{ 'name': 'Main Camera', 'tag': 'MainCamera', 'position': [0, 3, -10], 'components': [ { 'type': 'Camera' }, { 'type': 'CameraFollowRunner', 'fields': { 'MinYOffset': 1 } } ] },
			{ 'name': 'Backdrop', 'components': [ { 'type': 'FillScreen', 'fields': { 'Camera': { 'ref': 'Main Camera' }, 'DistFromCamera': 20 } } ] },
			{ 'name': 'Fog', 'components': [ { 'type': 'ScaleFillScreen', 'fields': { 'ZPos': 5 } } ] },
			{ 'name': 'Picture', 'components': [ { 'type': 'MeshRenderer' },
				{ 'type': 'ResizeToScreen', 'fields': { 'Camera': { 'ref': 'Main Camera' }, 'ZPos': 2, 'ViewportPos': [0.5, 0.5], 'CameraPosFactor': 0.5 } } ] } ] }");
		root.transform.Find("Picture").renderer.material.mainTexture = new Texture2D(512, 256);
		GameObject ui = Build(@"{ 'name': 'UI Root', 'components': [ { 'type': 'UIRoot', 'fields': { 'manualHeight': 640 } }, { 'type': 'UIPanel' }, { 'type': 'NGUIRootHelper' } ],
			'children': [
				{ 'name': 'NGUI_LeftBorder', 'components': [ { 'type': 'Common.NGUIBorder' } ], 'children': [ { 'name': 'Border', 'components': [ { 'type': 'UISprite' } ] },
					{ 'name': 'Icon', 'children': [ { 'name': 'Sprite', 'components': [ { 'type': 'UISprite' } ] } ] } ] },
				{ 'name': 'NGUI_RightBorder', 'components': [ { 'type': 'Common.NGUIBorder' } ], 'children': [ { 'name': 'Border', 'components': [ { 'type': 'UISprite' } ] },
					{ 'name': 'Icon', 'children': [ { 'name': 'Sprite', 'components': [ { 'type': 'UISprite' } ] } ] } ] },
				{ 'name': 'List', 'position': [0, -20, 0], 'components': [ { 'type': 'UIPanel', 'fields': { 'baseClipRegion': [0, 0, 600, 400] } } ],
					'children': [ { 'name': 'Scroll', 'position': [50, 0, 0], 'components': [ { 'type': 'UIPanel' }, { 'type': 'UIScrollView' },
						{ 'type': 'Common.ScrollViewAnchorHelper', 'fields': { 'Left': 10, 'Right': -10, 'Bottom': 10, 'Top': -10 } } ] } ] } ] }");
		Frames(2);

		// A 60 degree view, 1.5 times as wide as high (960 x 640).
		float high20 = 2f * 20f * Mathf.Tan(30f * Mathf.Deg2Rad);
		Transform backdrop = root.transform.Find("Backdrop");
		// The backdrop stands 20 in front of the camera at (0, 3, -10).
		Near(new Vector3(0f, 3f, 10f), backdrop.position);
		// At 20 the view is 2 × 20 × tan 30 ≈ 23.09 high and 1.5 times that wide. The backdrop's z
		// scale is 0.
		Near(new Vector3(high20 * 1.5f, high20, 0f), backdrop.localScale);
		float high5 = high20 / 4f;
		Transform fog = root.transform.Find("Fog");
		Near(new Vector3(0f, 3f, -5f), fog.position);
		// Fog at ZPos 5 is a quarter of the height, ≈ 5.77, and its z scale takes the same value.
		Near(new Vector3(high5 * 1.5f, high5, high5), fog.localScale);
		// 40% of the view's height 2 in front, as wide as the 2:1 picture; raised by half the camera's 2 above its floor.
		Transform picture = root.transform.Find("Picture");
		// The height at 2 is 2.309, and 40% of that is ≈ 0.924. The width is doubled because the
		// texture is 512 × 256.
		float high2 = high20 / 10f * 0.4f;
		Near(new Vector3(0f, 4f, -8f), picture.position);
		Near(new Vector3(high2 * 2f, high2, high2), picture.localScale);
		Near(Vector3.forward, picture.forward);
		// Its height once kept fixed stays where it is.
		picture.GetComponent<ResizeToScreen>().UpdateY = false;
		Frames(3);
		Near(new Vector3(0f, 4f, -8f), picture.position);

		// The root's manualHeight is changed from the 640 written in the description.
		Assert.Equal(853, ui.GetComponent<UIRoot>().manualHeight);
		Assert.Equal(88, Get<UISprite>(ui, "NGUI_LeftBorder/Border").width);
		Assert.Equal(70, Get<UISprite>(ui, "NGUI_LeftBorder/Icon/Sprite").height);
		Assert.Equal(8f, ui.transform.Find("NGUI_LeftBorder/Icon").localPosition.x);
		// The two icons mirror each other: 8 in from the left and -8 from the right.
		Assert.Equal(-8f, ui.transform.Find("NGUI_RightBorder/Icon").localPosition.x);
		// Clipped to the list's region, 10 in from each side.
		Assert.Equal(new Vector4(-50f, 0f, 580f, 380f), Get<UIPanel>(ui, "List/Scroll").baseClipRegion);
		// The helper turns itself off once it has applied the region.
		Assert.False(Get<Common.ScrollViewAnchorHelper>(ui, "List/Scroll").enabled);
	}

	[Fact]
	public void ShakerSortingAndTweenReplaysChangeTheirObjects()
	{
		// Layer 5 is Unity's built-in UI layer, which the UICamera child raycasts against.
		GameObject root = Build(@"{ 'name': 'UI Root', 'layer': 5, 'components': [ { 'type': 'UIRoot', 'fields': { 'manualHeight': 640 } }, { 'type': 'UIPanel' } ],
			'children': [
				{ 'name': 'Camera', 'components': [ { 'type': 'Camera', 'fields': { 'orthographic': true } }, { 'type': 'UICamera' } ] },
				{ 'name': 'Quake', 'components': [ { 'type': 'Shaker', 'fields': { 'frequency': 10, 'amplitude': 2, 'fade': 4 } } ] },
				{ 'name': 'Effects', 'components': [ { 'type': 'SortingHelper', 'fields': { 'sortingLayerName': 'Foreground', 'sortingOrder': 5, 'doChildren': true } } ],
					'children': [ { 'name': 'Flash', 'components': [ { 'type': 'MeshRenderer' } ] }, { 'name': 'Trail', 'components': [ { 'type': 'TrailRenderer' } ] } ] },
				{ 'name': 'Glow', 'components': [ { 'type': 'TweenScale', 'fields': { 'from': [1, 1, 1], 'to': [2, 2, 2], 'duration': 0.5 } }, { 'type': 'ReTweener' } ] },
				{ 'name': 'hilite', 'components': [ { 'type': 'UISprite' }, { 'type': 'TweenAlpha', 'enabled': false, 'fields': { 'from': 0, 'to': 1, 'duration': 0.3 } } ] },
				{ 'name': 'Button', 'position': [100, 50, 0], 'components': [ { 'type': 'UISprite' }, { 'type': 'BoxCollider' },
					{ 'type': 'ButtonHighlight', 'fields': { 'hiliteObj': { 'ref': 'hilite' } } } ] } ] }");
		Frames(1);
		Shaker shaker = Get<Shaker>(root, "Quake");
		shaker.DoShake();
		Frames(8);
		Assert.True(shaker.isShaking);
		// Mid-shake, the x offset stays within the amplitude of 2.
		Assert.InRange(Math.Abs(shaker.transform.localPosition.x), 0.1f, 2f);
		Frames(15);
		// Fade ends the shake within 23 frames of DoShake.
		Assert.False(shaker.isShaking);

		// doChildren carries the layer and order down to both the mesh and the trail renderer
		// under Effects.
		Assert.All(root.transform.Find("Effects").GetComponentsInChildren<Renderer>(), r =>
		{
			Assert.Equal("Foreground", r.sortingLayerName);
			Assert.Equal(5, r.sortingOrder);
		});

		// Shown again, the glow grows again from the start, also after it was played back.
		Transform glow = root.transform.Find("Glow");
		Frames(20);
		Assert.Equal(2f, glow.localScale.x, 3);
		glow.gameObject.SetActive(false);
		glow.gameObject.SetActive(true);
		Frames(6);
		// ReTweener restarts the tween from its start whenever the object is enabled again, so the
		// scale grows from 1 instead of staying at 2.
		Assert.InRange(glow.localScale.x, 1.2f, 1.6f);
		glow.GetComponent<TweenScale>().PlayReverse();
		Frames(20);
		Assert.Equal(1f, glow.localScale.x, 3);
		glow.gameObject.SetActive(false);
		glow.gameObject.SetActive(true);
		Frames(6);
		// Even after PlayReverse, enabling again plays forward from 1.
		Assert.InRange(glow.localScale.x, 1.2f, 1.6f);

		Assert.True(TouchScreen.Tap("UI Root/Button"));
		Frames(12);
		// The tap moves the highlight onto the button and fades it in to 1 over 0.3.
		Near(new Vector3(100f, 50f, 0f), root.transform.Find("hilite").position);
		Assert.Equal(1f, Get<UISprite>(root, "hilite").alpha);
	}

	[Fact]
	public void AvatarControllerTakesTheFirstShownCharacter()
	{
		GameObject root = Build(@"{ 'name': 'Avatars', 'components': [ { 'type': 'AvatarController', 'fields': { 'CharList': [ { 'ref': 'Boy' }, { 'ref': 'Girl' }, { 'ref': 'Dog' } ] } } ],
			'children': [ { 'name': 'Boy', 'active': false }, { 'name': 'Girl' }, { 'name': 'Dog' } ] }");
		Frames(1);
		// Boy is inactive, so the first active entry in CharList, Girl, is taken.
		Assert.Equal("Girl", root.GetComponent<AvatarController>().CurrentCharacter.name);
	}
	[Fact]
	public void AvatarCreatorBuildsThePartsInOrderAndAnimatesThem()
	{
		GameObject root = Build(@"{ 'name': 'Creator', 'components': [ { 'type': 'AvatarCreator', 'fields': {
			'Body': { 'ref': 'Parts/B' }, 'RightArm': { 'ref': 'Parts/A' }, 'Head': { 'ref': 'Parts/H' }, 'Hair': { 'ref': 'Parts/R' }, 'Leg': { 'ref': 'Parts/L' } } } ],
			'children': [ { 'name': 'Parts', 'active': false, 'children': [ { 'name': 'B' }, { 'name': 'A' }, { 'name': 'H' }, { 'name': 'R' }, { 'name': 'L' } ] } ] }");
		Frames(1);
		// The body button is not offered until a head exists.
		Assert.False(GUIHost.Click("Create Body"));
		foreach (string caption in new[] { "Create Head", "Create Body", "Create Leg", "Create Hair", "Add move" })
		{
			Assert.True(GUIHost.Click(caption));
			Frames(2);
		}
		// The four created parts plus the inactive Parts holder make 5 children.
		Assert.Equal(5, root.transform.childCount);
		Assert.NotNull(root.transform.Find("H(Clone)").GetComponent<Animator>());
		// RightArm is never created, because no caption for it is clicked.
		Assert.Null(root.transform.Find("A(Clone)"));
	}
}
