-- Challenge mode: the score ranking the platform answers with, and the ranking button of the main
-- UI, hidden while the ranking panel is open.
ChallengeMode = { self = nil, ranks = {}, score = nil }

function ChallengeMode_hidephb()
	MainUI_phb.active = false
end

function ChallengeMode_hidephb1()
	MainUI_phb.active = true
end

local function ReadEntry(ba)
	return { name = ba:ReadUTF(), score = ba:ReadUTF(), rank = ba:ReadUTF(), id = ba:ReadUTF() }
end

-- The player's own entry, a count, then the entries.
function ChallengeMode_GetRankData(data)
	local ba = ReadByteArray(data)
	ChallengeMode.self = ReadEntry(ba)
	ChallengeMode.ranks = {}
	for i = 1, ba:ReadInt() do
		ChallengeMode.ranks[i] = ReadEntry(ba)
	end
end

-- The answer to an uploaded score.
function ChallengeMode_GetScoreData(data)
	local ba = ReadByteArray(data)
	ChallengeMode.score = { desc = ba:ReadUTF(), upNum = ba:ReadUTF(), rank = ba:ReadUTF(),
		next = { score = ba:ReadUTF(), name = ba:ReadUTF(), rank = ba:ReadUTF(), id = ba:ReadUTF() },
		scoreUp = ba:ReadUTF() }
end

function ChallengeMode_SetNameResult(status, reset, desc)
	UI.ShowMessageBox(desc, "", 0)
end
