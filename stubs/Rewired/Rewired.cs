// Stand-in for Rewired (headless): the input manager base, platform enums, external tools and the attribute types of its generated constants.
using System;
using UnityEngine;
using Rewired.Platforms;
using Rewired.Utils.Interfaces;

namespace Rewired.Platforms
{
    /// <summary>
    /// Imitates Rewired's input manager base and its constant attributes with little behaviour: the
    /// platform enums hold one or two members instead of Rewired's fuller lists, ExternalTools is
    /// empty, and Awake runs the three abstract steps in order and keeps the tools.
    /// </summary>
    public enum EditorPlatform { None }
    public enum Platform { Unknown, PC }
    public enum WebplayerPlatform { None }
}

namespace Rewired.Utils.Interfaces
{
    public interface IExternalTools { }
}

namespace Rewired.Utils
{
    public class ExternalTools : IExternalTools
    {
        public ExternalTools() { }
    }
}

namespace Rewired
{
    /// <summary>Base of the scene's Rewired input manager: on Awake it detects the platform and gets its tools.</summary>
    public abstract class InputManager_Base : MonoBehaviour
    {
        protected EditorPlatform editorPlatform;
        protected Platform platform;
        protected WebplayerPlatform webplayerPlatform;
        protected bool isEditor;
        IExternalTools externalTools;

        protected abstract void DetectPlatform();
        protected abstract void CheckRecompile();
        protected abstract IExternalTools GetExternalTools();

        protected virtual void Awake()
        {
            DetectPlatform();
            CheckRecompile();
            externalTools = GetExternalTools();
        }
    }
}

[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Class | AttributeTargets.Field)]
public sealed class RewiredActionCategoryAttribute : Attribute
{
    public readonly string name;
    public RewiredActionCategoryAttribute(string name) { this.name = name; }
}

[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Class | AttributeTargets.Field)]
public sealed class RewiredActionAttribute : Attribute
{
    public readonly string name, category, descriptiveName;
    public readonly int id;
    public RewiredActionAttribute(string name, string category, string descriptiveName, int id)
    { this.name = name; this.category = category; this.descriptiveName = descriptiveName; this.id = id; }
}

[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Class | AttributeTargets.Field)]
public sealed class RewiredLayoutAttribute : Attribute
{
    public readonly string name;
    public readonly int controllerType;
    public RewiredLayoutAttribute(string name, int controllerType) { this.name = name; this.controllerType = controllerType; }
}

[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Class | AttributeTargets.Field)]
public sealed class RewiredElementAttribute : Attribute
{
    public readonly string name;
    public RewiredElementAttribute(string name) { this.name = name; }
}
