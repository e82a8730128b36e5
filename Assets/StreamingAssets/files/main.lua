-- The UI script: MainUIState runs it at boot (UI.ResourceManager.OnInit). It keeps the player's
-- purse, saves it, and answers the functions the game calls by name.
require "newtask"
require "challengemode"

SAVE_FILE = "save.dat"
EXIT_BOX = 1

Player = { diamond = 0, gold = 0, dash = 0, magnet = 0 }

-- Opening the game's database loads the data tables first (GameInit.InitGameData).
GameDBConnection = LoadGameDB("clinet")

local ok, data = LoadLocalData(SAVE_FILE)
if ok then
	local ba = ReadByteArray(data)
	Player.diamond = ba:ReadInt()
	Player.gold = ba:ReadInt()
	Player.dash = ba:ReadInt()
	Player.magnet = ba:ReadInt()
end

MainUI = UI.LoadGroup("MainUI")
MainUI.Show = true

-- Every five seconds (GameInit) and on quit.
function MainGameFileSave()
	local ba = WriteByteArray()
	ba:WriteInt(Player.diamond)
	ba:WriteInt(Player.gold)
	ba:WriteInt(Player.dash)
	ba:WriteInt(Player.magnet)
	SaveLocalData(SAVE_FILE, ba)
end

function ExitMainGame()
	MainGameFileSave()
end

-- The Android back key asks before quitting.
function AndroidBackFunc()
	UI.ShowMessageBox("Exit the game?", "", EXIT_BOX)
end

function OnMessageBoxResult(id, cmd)
	if id == EXIT_BOX and cmd == 1 then
		GameQuit()
	end
end

function MessageBox_OnOk(btn)
	UI.OnMessageBox(1, 0, "MessageBox")
end

function MessageBox_OnCancel(btn)
	UI.OnMessageBox(0, 0, "MessageBox")
end

function OnLoadingTimeOut()
	UI.ShowMessageBox("Loading timed out.", "", 0)
end

-- Back from a battle.
function MainUI_ShowPlayer()
	MainUI_Player.active = true
end

function MainUI_ClearAnimation()
	UI.ClearAction(MainUI_Player)
end

-- Spends diamonds (amount is negative); false when the purse is short.
function Game_ConsumptionDiamond2(amount)
	if Player.diamond + amount < 0 then
		return false
	end
	Player.diamond = Player.diamond + amount
	MainGameFileSave()
	return true
end

-- The payment answer names the product paid for; the screen that ordered it grants what it
-- bought (the lobby's cash shop its crystals), so the purse here is only saved.
function Game_BuyDiamondSuccess(data)
	MainGameFileSave()
end

function Game_BuyDiamondFail(data)
	UI.ShowMessageBox(data, "Payment failed", 0)
end

function AndroidGameAbout(data)
	UI.ShowMessageBox(data, "About", 0)
end

-- A gift code was accepted: 500 gold, a dash and a magnet.
function FirstCharge_GetCDKPackage()
	Player.gold = Player.gold + 500
	Player.dash = Player.dash + 1
	Player.magnet = Player.magnet + 1
	MainGameFileSave()
end

-- A battle ended: keep its record, and take the battle away.
function Game_BattleResult(battleId, succeeded, score, maxCombo, maxHitless, clearTime)
	LastBattle = { id = battleId, succeeded = succeeded, score = score, combo = maxCombo, hitless = maxHitless, time = clearTime }
	DeleteBattle()
end

-- A run ended in a game over: keep the revive offer (price, revives left) C# shows.
function GameOver_ShowReviveItem()
	local price, left = UI.FailLuaData()
	ReviveOffer = { price = price, left = left }
end
