/*
 * Holds the state of a JScript global scope, marked with CompilerGlobalScope, as public static
 * fields. Most fields are untyped object slots, so any script value can be stored in them. They
 * are grouped by a shared name prefix, and each group ends in a ScriptFunction field. No field has
 * an initializer, so every slot starts as null. Because the fields are static, every SceneScript
 * instance reads and writes the same values. The constructor's only job is to chain the new scope
 * to an existing GlobalScope and that scope's engine.
 */
using Dynamics;
using GraphicsEngine;
using ParticleAnimation;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.JScript;

[CompilerGlobalScope]
public partial class SceneScript : GlobalScope
{

	/// <summary>
	/// Renderer, Timeline, frames, duration and Music carry no group prefix. Like every field here
	/// they are static and typed object, so a value stored through one SceneScript instance is
	/// visible through every other instance. A reference stored here also stays reachable until the
	/// slot is overwritten or set back to null.
	/// </summary>
	public static object Renderer;

	public static object Timeline;

	public static object frames;

	public static object duration;

	public static object Music;

	/// <summary>
	/// A prefixed run of fields starts here. Part1, MultPart1, AddObj1, AddHus1, AddTun1, Array1,
	/// HolObj1, Spike1, Tent1, Meta1, Meta2, Sten1 and Obj1 each follow the same pattern: object
	/// slots sharing the prefix, closed by one ScriptFunction field. Keeping a new field inside its
	/// prefix run keeps that pattern readable.
	/// </summary>
	public static object Part1_scene;

	public static object Part1_img;

	public static object Part1_drag;

	public static object Part1_attract;

	public static object Part1_lfo;

	public static object Part1_tromb;

	public static object Part1_cluster;

	public static object Part1_vis;

	public static object Part1_ps;

	public static object Part1_logo_tex;

	public static object Part1_logo;

	/// <summary>
	/// Unlike the object slots around it, this field is typed ScriptFunction. It can therefore hold
	/// only a script function object or null, and calling through it while it is still null would
	/// fail.
	/// </summary>
	public static ScriptFunction Part1Script;

	public static object MultPart1_scene;

	public static object MultPart1_gradimg;

	public static object MultPart1_img2;

	public static object MultPart1_img;

	public static object MultPart1_rt1;

	public static object MultPart1_srcrt;

	public static object MultPart1_resrt;

	public static object MultPart1_sprite1;

	public static object MultPart1_sprite2;

	public static object MultPart1_glow1;

	public static object MultPart1_glow2;

	public static object MultPart1_gradient;

	public static object MultPart1_drag;

	public static object MultPart1_attract;

	public static object MultPart1_lfo;

	public static object MultPart1_tromb;

	public static object MultPart1_cluster;

	public static object MultPart1_ps;

	public static object MultPart1_drag2;

	public static object MultPart1_attract2;

	public static object MultPart1_lfo2;

	public static object MultPart1_cluster2;

	public static object MultPart1_ps2;

	public static ScriptFunction MultPart1Script;

	public static object AddObj1_img;

	public static object AddObj1_infosprite;

	public static ScriptFunction AddObj1Script;

	public static object AddHus1_rt1;

	public static object AddHus1_rt2;

	public static object AddHus1_scene;

	public static object AddHus1_creds1_Tex;

	public static object AddHus1_creds2_Tex;

	public static object AddHus1_scensprite;

	public static object AddHus1_scensprite2;

	public static object AddHus1_creds1;

	public static object AddHus1_creds2;

	public static object AddHus1_grid;

	public static object AddHus1_twirl1;

	public static object AddHus1_twirl2;

	/// <summary>
	/// This ScriptFunction closes the AddHus1 run but has no prefix. Its name does not follow the
	/// PrefixScript pattern used by the other groups, so searches by prefix will not find it.
	/// </summary>
	public static ScriptFunction SceneFunction;

	public static object AddTun1_sceneglow;

	public static object AddTun1_scene;

	public static object AddTun1_rt1;

	public static object AddTun1_rt2;

	public static object AddTun1_glow;

	public static object AddTun1_glow2;

	public static ScriptFunction AddTun1Script;

	public static object Array1_scene;

	public static object Array1_img1;

	public static object Array1_oa;

	public static object Array1_attract;

	public static object Array1_drag;

	public static object Array1_cluster3;

	public static object Array1_ps3;

	public static object Array1_cluster4;

	public static object Array1_ps4;

	public static ScriptFunction Array1Script;

	public static object HolObj1_sceneglow;

	public static object HolObj1_scene;

	public static object HolObj1_img;

	public static object HolObj1_img2;

	public static object HolObj1_rt1;

	public static object HolObj1_rt2;

	public static object HolObj1_glow;

	public static object HolObj1_glow2;

	public static object HolObj1_drag;

	public static object HolObj1_attract;

	public static object HolObj1_cluster;

	public static object HolObj1_visualizer;

	public static object HolObj1_ps;

	public static object HolObj1_drag2;

	public static object HolObj1_attract2;

	public static object HolObj1_cluster2;

	public static object HolObj1_visualizer2;

	public static object HolObj1_ps2;

	public static object HolObj1_gravity;

	public static object HolObj1_cluster3;

	public static object HolObj1_ps3;

	public static object HolObj1_cluster4;

	public static object HolObj1_ps4;

	public static ScriptFunction HolObj1Script;

	public static object Spike1_sceneglow;

	public static object Spike1_scene;

	public static object Spike1_img;

	public static object Spike1_rt1;

	public static object Spike1_rt2;

	public static object Spike1_glow;

	public static object Spike1_glow2;

	public static object Spike1_attract;

	public static object Spike1_drag;

	public static object Spike1_cluster3;

	public static object Spike1_ps3;

	public static object Spike1_cluster4;

	public static object Spike1_ps4;

	public static ScriptFunction Spike1Script;

	public static object Tent1_scene;

	public static object Tent1_gradimg;

	public static object Tent1_img;

	public static object Tent1_logo_tex;

	public static object Tent1_logo;

	public static object Tent1_rt1;

	public static object Tent1_srcrt;

	public static object Tent1_resrt;

	public static object Tent1_sprite1;

	public static object Tent1_sprite2;

	public static object Tent1_glow1;

	public static object Tent1_glow2;

	public static object Tent1_gradient;

	public static object Tent1_pcount;

	public static object Tent1_count;

	public static object Tent1_systems;

	public static object Tent1_integrator;

	/// <summary>
	/// CurrentIndex has no prefix although it sits among the Tent1 fields. As a static object it is
	/// shared by every instance, not held per group.
	/// </summary>
	public static object CurrentIndex;

	public static object Tent1_wireconst;

	public static object Tent1_fixconst;

	public static object Tent1_cluster;

	public static ScriptFunction Tent1Script;

	public static object Meta1_scene;

	public static object Meta1_rt1;

	public static object Meta1_rt2;

	public static object Meta1_glow;

	public static object Meta1_glow2;

	public static object Meta1_img1;

	public static object Meta1_img2;

	public static object Meta1_img3;

	public static object Meta1_cluster;

	public static object Meta1_grav;

	public static object Meta1_flock;

	public static object Meta1_drag;

	public static object Meta1_noise;

	public static object Meta1_attract;

	public static object Meta1_vis;

	public static object Meta1_ps;

	public static object Meta1_meta;

	public static ScriptFunction Meta1Script;

	public static object Meta2_scene;

	public static object Meta2_img1;

	public static object Meta2_img2;

	public static object Meta2_rt1;

	public static object Meta2_rt2;

	public static object Meta2_glow;

	public static object Meta2_glow2;

	public static object Meta2_cluster;

	public static object Meta2_grav;

	public static object Meta2_flock;

	public static object Meta2_drag;

	public static object Meta2_noise;

	public static object Meta2_attract;

	public static object Meta2_vis;

	public static object Meta2_ps;

	public static object Meta2_meta;

	public static ScriptFunction Meta2Script;

	public static object Sten1_scene;

	public static object Sten1_img2;

	public static object Sten1_gravity;

	public static object Sten1_noise;

	public static object Sten1_pull;

	public static object Sten1_pcount;

	public static object Sten1_flock;

	public static object Sten1_count;

	public static object Sten1_systems;

	public static object Sten1_integrator;

	public static object Sten1_wireconst;

	public static object Sten1_fixconst;

	public static object Sten1_cluster;

	public static ScriptFunction Sten1Script;

	public static object Obj1_sceneglow;

	public static object Obj1_scene;

	public static object Obj1_gradImg;

	public static object Obj1_img;

	public static object Obj1_rt1;

	public static object Obj1_rt2;

	public static object Obj1_glow;

	public static object Obj1_glow2;

	public static object Obj1_attract;

	public static object Obj1_drag;

	public static object Obj1_cluster3;

	public static object Obj1_ps3;

	public static object Obj1_cluster4;

	public static object Obj1_ps4;

	public static ScriptFunction Obj1Script;

	/// <summary>
	/// PartPos has no prefix and opens a run of *_Duration slots. Only twelve prefixes get one
	/// here: MultPart1 and Sten1 have none, while Meta2 has two. These slots are separate from the
	/// lowercase duration field declared near the top.
	/// </summary>
	public static object PartPos;

	public static object Part1_Duration;

	public static object Tent1_Duration;

	public static object Meta2_Duration;

	/// <summary>
	/// This is the only second *_Duration slot for a prefix. A value stored here does not change
	/// Meta2_Duration, and setting Meta2_Duration does not change this slot.
	/// </summary>
	public static object Meta2_Duration2;

	public static object AddTun1_Duration;

	public static object AddHus1_Duration;

	public static object Array1_Duration;

	public static object Meta1_Duration;

	public static object Spike1_Duration;

	public static object Obj1_Duration;

	public static object HolObj1_Duration;

	public static object AddObj1_Duration;

	/// <summary>
	/// ResultSlot is the last unprefixed object slot. Like the rest, it starts as null.
	/// </summary>
	public static object ResultSlot;

	/// <summary>
	/// Passes both u and u.engine to the GlobalScope base constructor. If u is null, reading
	/// u.engine throws a NullReferenceException before the base constructor runs. Constructing a
	/// new instance resets none of the static fields, because they belong to the type and not to
	/// the instance.
	/// </summary>
	public SceneScript(GlobalScope u) : base(u, u.engine)
	{
	}
}
