// Stand-in for the Opalis Quick Integration Kit SDK: the attributes and interfaces that the plug-in
// uses, and OpalisHost, which runs one activity as Opalis does when a runbook runs it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Opalis.QuickIntegrationKit
{
    public class OpalisObjectAttribute : Attribute { public OpalisObjectAttribute(string name) { } }
    public class OpalisDataAttribute : Attribute { public OpalisDataAttribute(string name) { } }
    public class OpalisConfigurationAttribute : Attribute { }
    public class OpalisFilterAttribute : Attribute { }
    public class OpalisOutputAttribute : Attribute { }

    public class OpalisInputAttribute : Attribute
    {
        public OpalisInputAttribute(string name = null) { }
        public string Options { get; set; }
        public bool PasswordProtected { get; set; }
    }

    public interface IOpalisObject
    {
        void Design(IOpalisDesigner designer);
        void Execute(IOpalisRequest request, IOpalisResponse response);
    }

    public interface IOpalisDesigner
    {
        OpalisInputDeclaration AddInput(string name);
        void AddOutput(string name);
    }

    public interface IOpalisRequest { IDictionary<string, OpalisValue> Inputs { get; } }

    public interface IOpalisResponse { void PublishRange(IEnumerable items); }

    public class OpalisInputDeclaration
    {
        internal Action notRequired;
        public void NotRequired() { notRequired(); }
    }

    public class OpalisValue
    {
        internal string value;
        public string AsString() { return value; }
    }

    public class OpalisHost : IOpalisDesigner, IOpalisRequest, IOpalisResponse
    {
        private readonly IOpalisObject activity;
        public readonly Dictionary<string, bool> DeclaredInputs = new Dictionary<string, bool>();
        public readonly List<string> DeclaredOutputs = new List<string>();
        public IDictionary<string, OpalisValue> Inputs { get; } = new Dictionary<string, OpalisValue>();
        public readonly List<object> Published = new List<object>();

        public OpalisHost(IOpalisObject activity)
        {
            this.activity = activity;
            activity.Design(this);
        }

        public OpalisInputDeclaration AddInput(string name)
        {
            DeclaredInputs[name] = true;
            return new OpalisInputDeclaration { notRequired = () => DeclaredInputs[name] = false };
        }

        public void AddOutput(string name) { DeclaredOutputs.Add(name); }

        public void PublishRange(IEnumerable items)
        {
            foreach (object item in items)
                Published.Add(item);
        }

        public List<object> Run(IDictionary<string, string> values)
        {
            foreach (var input in DeclaredInputs)
            {
                string value;
                values.TryGetValue(input.Key, out value);
                Inputs[input.Key] = new OpalisValue { value = value ?? string.Empty };
            }
            activity.Execute(this, this);
            return Published;
        }
    }
}
