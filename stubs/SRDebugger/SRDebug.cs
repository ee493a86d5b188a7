// Stand-in for SRDebugger (the in-game debug panel asset). In a debug build it starts itself after the
// first scene and puts its trigger in the screen's top-left corner (object "SRDebugger/Trigger");
// three quick taps there open the panel ("SRDebugger/Panel"), as the asset's default trigger does.
// The panel lists the game's SROptions by category: each option a row showing "name: value" (one
// that can be set takes typed text in its field), each action (no parameter, or one enum parameter
// typed in its field) a button that runs it; "Close" hides the panel. Nothing is drawn.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public delegate void SROptionsPropertyChanged(object sender, string propertyName);

namespace SRDebugger.Services
{
    public interface IDebugService
    {
        bool IsDebugPanelVisible { get; }
        void ShowDebugPanel();
        void HideDebugPanel();
    }
}

public static class SRDebug
{
    class Service : SRDebugger.Services.IDebugService
    {
        internal GameObject root;
        public bool IsDebugPanelVisible { get { return Panel() != null; } }
        public void ShowDebugPanel() { if (!IsDebugPanelVisible && root != null) BuildPanel(root.transform); }
        public void HideDebugPanel() { if (IsDebugPanelVisible) UnityEngine.Object.Destroy(Panel()); }
        GameObject Panel() { var p = root == null ? null : root.transform.Find("Panel"); return p == null ? null : p.gameObject; }
    }

    static readonly Service service = new Service();

    public static SRDebugger.Services.IDebugService Instance { get { return service; } }

    /// <summary>Starts the debugger with its trigger, as its automatic start does in a debug build.</summary>
    [RuntimeInitializeOnLoadMethod]
    static void AutoInitialize()
    {
        if (Debug.isDebugBuild) Init();
    }

    public static void Init()
    {
        if (service.root != null) return;
        service.root = new GameObject("SRDebugger");
        UnityEngine.Object.DontDestroyOnLoad(service.root);
        Child(service.root.transform, "Trigger").AddComponent<Trigger>();
    }

    /// <summary>The corner trigger: three taps within a second open the panel.</summary>
    class Trigger : MonoBehaviour, IPointerClickHandler
    {
        float[] taps = { -9f, -9f, -9f };
        public void OnPointerClick(PointerEventData eventData)
        {
            taps = new[] { taps[1], taps[2], Time.realtimeSinceStartup };
            if (taps[2] - taps[0] <= 1f) Instance.ShowDebugPanel();
        }
    }

    /// <summary>Keeps each option row's "name: value" up to date.</summary>
    class OptionRow : MonoBehaviour
    {
        internal PropertyInfo property;
        void Update() { GetComponent<Text>().text = property.Name + ": " + Convert.ToString(property.GetValue(Options()), CultureInfo.InvariantCulture); }
    }

    static object Options()
    {
        var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("SROptions")).First(t => t != null);
        return type.GetProperty("Current").GetValue(null);
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static object Parse(string text, Type type)
    {
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static void BuildPanel(Transform root)
    {
        var options = Options();
        var panel = Child(root, "Panel").transform;
        Child(panel, "Close").AddComponent<Button>().onClick.AddListener(() => Instance.HideDebugPanel());
        var members = options.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
            .Where(m => m is PropertyInfo || m is MethodInfo x && !x.IsSpecialName && x.ReturnType == typeof(void)
                && x.GetParameters().All(p => p.ParameterType.IsEnum) && x.GetParameters().Length <= 1);
        foreach (var member in members)
        {
            var category = member.GetCustomAttribute<CategoryAttribute>()?.Category ?? "Default";
            var group = panel.Find(category) ?? Child(panel, category).transform;
            var row = Child(group, member.Name);
            row.AddComponent<Text>().text = member.Name;
            var property = member as PropertyInfo;
            var method = member as MethodInfo;
            var field = property != null ? (property.CanWrite ? row.AddComponent<InputField>() : null)
                : method.GetParameters().Length > 0 ? row.AddComponent<InputField>() : null;
            if (property != null)
            {
                row.AddComponent<OptionRow>().property = property;
                if (field != null) field.onEndEdit.AddListener(text => property.SetValue(options, Parse(text, property.PropertyType)));
            }
            else
                row.AddComponent<Button>().onClick.AddListener(() => method.Invoke(options,
                    method.GetParameters().Select(p => Parse(field.text, p.ParameterType)).ToArray()));
        }
    }
}
