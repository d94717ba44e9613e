/*
 * Sets up NetOuterComponent at each stage of its lifecycle. The parameterless awake reads the
 * protocol from client config and opens the component with it. The string awake binds the
 * component to the given address. Both awakes attach a ProtobufPacker and an
 * OuterMessageDispatcher. Load swaps in fresh packer and dispatcher instances, and Update forwards
 * each frame tick to the component.
 */
using ETModel;

namespace ETHotfix
{
    [ObjectSystem]
    public class NetOuterComponentAwakeSystem : AwakeSystem<NetOuterComponent>
    {
        public override void Awake(NetOuterComponent self)
        {
            // Protocol is stored on the component before Awake runs, so later paths that read
            // self.Protocol see the configured value.
            self.Protocol = (NetworkProtocol)ClientStaticConfig.Instance.Protocol;
            self.Awake(self.Protocol, 2);
            self.MessagePacker = new ProtobufPacker();
            self.MessageDispatcher = new OuterMessageDispatcher();
        }
    }

    [ObjectSystem]
    public class NetOuterComponentAwake1System : AwakeSystem<NetOuterComponent, string>
    {
        public override void Awake(NetOuterComponent self, string address)
        {
            // This uses whatever Protocol already holds; unlike the parameterless awake, this path
            // does not read it from ClientStaticConfig.
            self.Awake(self.Protocol, address, 2);
            self.MessagePacker = new ProtobufPacker();
            self.MessageDispatcher = new OuterMessageDispatcher();
        }
    }

    [ObjectSystem]
    public class NetOuterComponentLoadSystem : LoadSystem<NetOuterComponent>
    {
        public override void Load(NetOuterComponent self)
        {
            // After a load the component gets new packer and dispatcher objects rather than
            // keeping the instances created at awake.
            self.MessagePacker = new ProtobufPacker();
            self.MessageDispatcher = new OuterMessageDispatcher();
        }
    }

    [ObjectSystem]
    public class NetOuterComponentUpdateSystem : UpdateSystem<NetOuterComponent>
    {
        public override void Update(NetOuterComponent self)
        {
            self.Update();
        }
    }
}
