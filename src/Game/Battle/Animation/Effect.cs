/*
 * A battle animation step that asks the view to play an effect and then waits. On its first
 * Processing call it fills the object key, prefab name and move target from injected format
 * values, sends a Play command and breaks. Later calls read replies from the communicator. Setup
 * clears the waiting flag so the step can start over.
 */
using System.Collections.Generic;
using Core.Command.Communication;
using Core.Data.Value;
using Core.Data.Value.Accessor;
using Core.DependencyInjection;
using Core.Process;

namespace Game.Battle.Animation
{
    public class Effect : Behavior
    {
        /// <summary>
        /// Filled by InstanceInjection in call order, so the first injected accessor fills {0}, the
        /// second {1}, and so on. It stays null if nothing is injected, which leaves the strings
        /// unformatted.
        /// </summary>
        private List<IAccessor> formatValues;
        private bool wait = false;

        private string ObjctKey;

        private string PrefabName;

        private string MoveTo;

        /// <summary>
        /// Sent as the text of bool.ToString, so "True" unless an argument overrides it.
        /// </summary>
        private bool AutoRelease = true;

        protected internal override void Setup()
        {
            wait = false;
            base.Setup();
        }

        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            ProcessResult ret = ProcessResult.Running;
            if (wait)
            {
                // With no pending command the step keeps returning Running. A Continue reply also
                // returns Running, while any other reply breaks; wait stays set in both cases.
                if (param.communicator.HasCommand)
                {
                    string buff = param.communicator.GetCommand();
                    JSONCommunicateObject cmd = new JSONCommunicateObject();
                    cmd.ConvertFromJson(buff);

                    if (cmd.name == "Continue")
                    {
                        ret = ProcessResult.Running;
                    }
                    else
                    {
                        ret = ProcessResult.Break;
                    }
                }
            }else
            {
                string key = ObjctKey;
                string prefab = PrefabName;
                string move = MoveTo;
                if (formatValues != null)
                {
                    // Null or empty strings are passed through unchanged rather than given to
                    // string.Format.
                    if(!string.IsNullOrEmpty(ObjctKey))
                        key = string.Format(ObjctKey, formatValues.ToArray());

                    if (!string.IsNullOrEmpty(PrefabName))
                        prefab = string.Format(PrefabName, formatValues.ToArray());

                    if (!string.IsNullOrEmpty(MoveTo))
                        move = string.Format(MoveTo, formatValues.ToArray());
                }

                JSONCommunicateObject cmd = new JSONCommunicateObject();
                cmd.SetName("Play");
                cmd.SetValue("Prefab", "Effect");
                cmd.SetValue("ObjctKey", key);
                cmd.SetValue("PrefabName", prefab);
                cmd.SetValue("MoveTo", move);
                cmd.SetValue("AutoRelease", AutoRelease.ToString());
                param.communicator.Send(cmd.ConvertToJson());
                ret = ProcessResult.Break;
                wait = true;
            }
            return ret;
        }

        public override void ArgumentsInjection(Arguments args)
        {
            // Each argument is read only when present, so missing ones keep their previous or
            // default values.
            Object val = args.GetValue("ObjctKey");
            if (val != null)
                ObjctKey = val.ValueToString();
            val = args.GetValue("PrefabName");
            if (val != null)
                PrefabName = val.ValueToString();
            val = args.GetValue("MoveTo");
            if (val != null)
                MoveTo = val.ValueToString();
            val = args.GetValue("AutoRelease");
            if (val != null)
                AutoRelease = val.ValueToBoolean();
        }

        public override void InstanceInjection(string name, object instance)
        {
            if (formatValues == null)
                formatValues = new List<IAccessor>();
            formatValues.Add((IAccessor) instance);
        }
    }
}
