using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BowTieServer.Web.Shared.Audits
{
    /// <summary>
    /// The work instructions of a question, kept as JSON in the question.
    /// </summary>
    [TypeScriptDTO]
    public class WorkInstructionSet
    {
        public List<WorkInstruction> WorkInstructions { get; set; } = new List<WorkInstruction>();
    }

    /// <summary>
    /// One instruction: its text and the value the user enters for it.
    /// </summary>
    [TypeScriptDTO]
    public class WorkInstruction
    {
        public string Instruction { get; set; }

        public WorkInstructionInput Input { get; set; }
    }

    /// <summary>
    /// What the user enters for an instruction; Type tells which kind of input it is, and the JSON
    /// is read back into that kind.
    /// </summary>
    [TypeScriptDTO]
    [JsonConverter(typeof(WorkInstructionInputConverter))]
    public abstract class WorkInstructionInput
    {
        public abstract WorkInstructionInputType Type { get; }
    }

    [TypeScriptDTO]
    public class WorkInstructionTextInput : WorkInstructionInput
    {
        public override WorkInstructionInputType Type
        {
            get { return WorkInstructionInputType.Text; }
        }

        public bool MultipleLines { get; set; }
    }

    [TypeScriptDTO]
    public class WorkInstructionChoiceInput : WorkInstructionInput
    {
        public override WorkInstructionInputType Type
        {
            get { return WorkInstructionInputType.Choice; }
        }

        public bool MultipleChoice { get; set; }

        public List<WorkInstructionOption> Options { get; set; } = new List<WorkInstructionOption>();
    }

    [TypeScriptDTO]
    public class WorkInstructionOption
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// A table the user fills in: one input per column.
    /// </summary>
    [TypeScriptDTO]
    public class WorkInstructionListInput : WorkInstructionInput
    {
        public override WorkInstructionInputType Type
        {
            get { return WorkInstructionInputType.List; }
        }

        public List<WorkInstructionListColumn> Columns { get; set; } = new List<WorkInstructionListColumn>();
    }

    [TypeScriptDTO]
    public class WorkInstructionListColumn
    {
        public string Name { get; set; }

        public WorkInstructionInput Input { get; set; }
    }

    /// <summary>
    /// Reads an input as the kind its Type names; writes it with its own properties.
    /// </summary>
    public class WorkInstructionInputConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(WorkInstructionInput).IsAssignableFrom(objectType);
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            JObject json = JObject.Load(reader);
            WorkInstructionInputType type = json["Type"].ToObject<WorkInstructionInputType>();
            WorkInstructionInput input;
            switch (type)
            {
                case WorkInstructionInputType.Choice: input = new WorkInstructionChoiceInput(); break;
                case WorkInstructionInputType.List: input = new WorkInstructionListInput(); break;
                default: input = new WorkInstructionTextInput(); break;
            }
            serializer.Populate(json.CreateReader(), input);
            return input;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
