// The scene table: builds each scene's objects, components, tags, children and serialized fields,
// the way Unity loads a scene file. "Promotion" is no part of this code, so the table lacks it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    public static readonly Dictionary<string, Action> Table = new Dictionary<string, Action>
    {
        ["Splash"] = () => Create("Splash", typeof(Splash)),
        ["Menu"] = () =>
        {
            Create("Menu", typeof(Menu), typeof(BannerAddImp), typeof(AudioSource));
            Create("ScoreScene", typeof(ScoreScene));
        },
        ["GamePlay"] = GamePlayScene,
        ["GameOver"] = () =>
        {
            Create("GameOver", typeof(GameOver), typeof(AddFullFrame), typeof(BannerAddImp), typeof(AudioSource));
            Create("SubmitScore", typeof(SubmitScore));
        },
    };

    static readonly string[] SoundTags = { "Gift", "Cutter", "GameSlower", "Life", "Swap", "GameFailed", "StartSound", "mMidSound", "mBellSound", "LastSound" };

    static void GamePlayScene()
    {
        var gamePlay = Create("GamePlay", typeof(GamePlay), typeof(BannerAddImp), typeof(AudioSource));
        for (int i = 0; i < 5; i++)
        {
            var particles = Create("Particles" + (i + 1), typeof(ParticleEmitter));
            particles.transform.parent = gamePlay.transform;
            if (i == 0)
                particles.AddComponent<ParticleAnimator>();
        }
        foreach (var tag in SoundTags)
            Create(tag, typeof(AudioPlayer), typeof(AudioSource)).tag = tag;
        Create("Background", typeof(scroll), typeof(Renderer));
    }

    /// <summary>An object with the given components, their serialized clips named after object and field, SubmitScore's TextAsset the country list.</summary>
    static GameObject Create(string name, params Type[] components)
    {
        var gameObject = new GameObject(name);
        foreach (var type in components)
        {
            var component = gameObject.AddComponent(type);
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.FieldType == typeof(AudioClip))
                    field.SetValue(component, new AudioClip { name = name + "." + field.Name });
                else if (field.FieldType == typeof(TextAsset))
                    field.SetValue(component, Resources.Load<TextAsset>("Countries"));
        }
        return gameObject;
    }
}
