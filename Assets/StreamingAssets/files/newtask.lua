-- The tutorial balloon ("new task" hints) that C# opens over a target. Opening a step stores its
-- state as PlayerPrefs "NewTaskStep_<step>", which C# reads so each hint shows only once.
NewTask = UI.LoadGroup("NewTask")

local function Open(step, state, text, layer)
	PlayerPrefs.SetInt("NewTaskStep_" .. step, state)
	NewTask_Balloon_Label_UILabel.text = text or ""
	NewTask_Balloon.layer = layer
	NewTask.Show = true
end

-- x, y in UI world space.
local function OpenAt(step, state, target, text, x, y, layer)
	NewTask_Balloon:SetPosition(x, y)
	Open(step, state, text, layer)
end

-- x, y in UI pixels.
local function OpenAtLocal(step, state, target, text, x, y, layer)
	NewTask_Balloon:SetLocalPosition(x, y)
	Open(step, state, text, layer)
end

function NewTask_CloseNewTaskEffectNoLmt(step, state, flag)
	NewTask.Show = false
end

NewTask_SetNewTask2in1_CS = OpenAt
NewTask_SetNewTask2in1_CS13 = OpenAt
NewTask_SetNewTask2in1_CSi7 = OpenAt
NewTask_SetNewTaskStory1_1_UserSkill = OpenAt
NewTask_SetNewTaskStory2_1_UserSkill = OpenAt
NewTask_SetNewTask2in1_CS14 = OpenAtLocal
NewTask_SetNewTaskStory1_1_tishi = OpenAtLocal

-- Over the target itself.
function NewTask_ChallengeMode_ShowMyself(step, state, target, layer)
	OpenAt(step, state, target, "", target:GetPositionX(), target:GetPositionY(), layer)
end

-- Where the balloon already is.
function NewTask_Setting_Gaiming(step, layer)
	Open(step, 0, "", layer)
end
