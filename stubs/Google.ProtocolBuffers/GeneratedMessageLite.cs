// Stand-in for the protobuf-csharp-port runtime (Google.ProtocolBuffers): the base class of the
// generated messages. A message is immutable; it compares by value and prints as its JSON form.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Google.ProtocolBuffers
{
    public abstract class AbstractMessageLite : IMessageLite
    {
        internal FieldSet Fields;

        public abstract IBuilderLite WeakCreateBuilderForType();

        public byte[] ToByteArray()
        {
            return Fields.ToByteArray();
        }

        public override bool Equals(object obj)
        {
            var other = obj as AbstractMessageLite;
            return other != null && Fields.Equals(other.Fields);
        }

        public override int GetHashCode()
        {
            return Fields.GetHashCode();
        }

        /// <summary>
        /// Prints the JSON form, unlike the library, whose ToString writes a text listing of the
        /// fields.
        /// </summary>
        public override string ToString()
        {
            return Fields.ToJson().ToString();
        }
    }

    public abstract class GeneratedMessageLite<TMessage, TBuilder> : AbstractMessageLite
        where TMessage : GeneratedMessageLite<TMessage, TBuilder>, new()
        where TBuilder : GeneratedBuilderLite<TMessage, TBuilder>, new()
    {
        private static readonly TMessage defaultInstance = new TMessage();

        protected GeneratedMessageLite()
        {
            Fields = new FieldSet(typeof(TMessage));
        }

        public static TMessage DefaultInstance
        {
            get { return defaultInstance; }
        }

        public static TBuilder CreateBuilder()
        {
            return new TBuilder();
        }

        public TBuilder ToBuilder()
        {
            var builder = new TBuilder();
            builder.Fields = Fields.Copy();
            return builder;
        }

        public override IBuilderLite WeakCreateBuilderForType()
        {
            return new TBuilder();
        }

        protected T Get<T>([CallerMemberName] string name = null)
        {
            return Fields.Get<T>(name);
        }

        protected bool Has(string name)
        {
            return Fields.Has(name);
        }

        protected IList<T> GetList<T>([CallerMemberName] string name = null)
        {
            return Fields.GetList<T>(name, false).AsReadOnly();
        }
    }
}
