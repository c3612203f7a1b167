// Stand-in for the protobuf-csharp-port runtime (Google.ProtocolBuffers): the base class of the
// generated builders. Build copies the fields into a new message, so the builder stays usable.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Google.ProtocolBuffers
{
    public abstract class AbstractBuilderLite : IBuilderLite
    {
        internal FieldSet Fields;

        public IBuilderLite WeakMergeFrom(CodedInputStream input)
        {
            Fields.MergeFrom(input);
            return this;
        }

        public abstract IMessageLite WeakBuildPartial();
    }

    public abstract class GeneratedBuilderLite<TMessage, TBuilder> : AbstractBuilderLite
        where TMessage : GeneratedMessageLite<TMessage, TBuilder>, new()
        where TBuilder : GeneratedBuilderLite<TMessage, TBuilder>, new()
    {
        protected GeneratedBuilderLite()
        {
            Fields = new FieldSet(typeof(TMessage));
        }

        /// <summary>
        /// Build never checks required fields, unlike the library's Build, which throws
        /// UninitializedMessageException when a required field is unset.
        /// </summary>
        public TMessage Build()
        {
            var message = new TMessage();
            message.Fields = Fields.Copy();
            return message;
        }

        public override IMessageLite WeakBuildPartial()
        {
            return Build();
        }

        protected T Get<T>([CallerMemberName] string name = null)
        {
            return Fields.Get<T>(name);
        }

        protected void Set(object value, [CallerMemberName] string name = null)
        {
            Fields.Set(name, value);
        }

        protected TBuilder SetField(string name, object value)
        {
            Fields.Set(name, value);
            return (TBuilder)this;
        }

        protected bool Has(string name)
        {
            return Fields.Has(name);
        }

        protected IList<T> GetList<T>([CallerMemberName] string name = null)
        {
            return Fields.GetList<T>(name, true);
        }

        protected TBuilder AddField<T>(string name, T value)
        {
            Fields.GetList<T>(name, true).Add(value);
            return (TBuilder)this;
        }
    }
}
