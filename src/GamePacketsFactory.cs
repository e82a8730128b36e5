/// <summary>
/// Builds the PacketFactory used by the connection, registering the creator of each of five server
/// packet types under that type's static id so that responses can be turned into the matching
/// packet. AddHandler adds to a dictionary, so two types sharing an id would make this throw.
/// </summary>
public class GamePacketsFactory
{
	public GamePacketsFactory (){
	}
	
	public static PacketFactory CreateF(){
		//创建数据管理类
		PacketFactory rPF = new PacketFactory();
		
		//添加返回数据处理方式
		rPF.AddHandler(JsonprcExIdResponsePackets.GetStaticID(), new 
		               PacketFactory.PackegeCreateFunc(JsonprcExIdResponsePackets.CreateMe));
		
		
		rPF.AddHandler(UpdateResponsePacket.GetStaticID(), new 
		               PacketFactory.PackegeCreateFunc(UpdateResponsePacket.CreateMe));
		rPF.AddHandler(NetLoginPacket.GetStaticID(), new 
		               PacketFactory.PackegeCreateFunc(NetLoginPacket.CreateMe));
		
		rPF.AddHandler(NetRankPacket.GetStaticID(), new 
		               PacketFactory.PackegeCreateFunc(NetRankPacket.CreateMe));
		
		rPF.AddHandler(NetSignInPacket.GetStaticID(), new 
		               PacketFactory.PackegeCreateFunc(NetSignInPacket.CreateMe));
		
		return rPF;
	}
}
