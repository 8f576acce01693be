/*
 * Creates the friend character from the friend handler's PC data and rank rather than from table
 * data. registResource only stores the resource and skips the base registration, so mover names
 * are not registered here.
 */
using UnityEngine;
public class CreateFriendClip : CreateNPCClip {

	public CreateFriendClip() {}
    public override void registResource(GameEventResource _resource) {
        resource = _resource;
    }

    public override void startClip() {
        base.startClip();
    }

    protected override CharaControl V_CreateNPC(string dataKey, int createIndex, CharacterLegion legion) {
        CharaControl character = resource.CreateNPCFromPCData(dataKey, FriendChaHandler.Instance.PCData, legion,
            FriendChaHandler.Instance.RankID);
        character.DataSourceType = ChaDataSourceType.FromHeroTable;

        return character;
    }
}
